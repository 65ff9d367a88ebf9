/*
 * Wraps a NamedGlobalMutex whose name joins the given name and the product's module definition ID
 * with "_". For example, "Update" and 12 give "Update_12", so each product locks separately.
 * IsLocked, Lock, Unlock and Dispose all delegate to the mutex.
 */
using System;
using Obtato.IxroTo.BizLogic.ProductApp;
using Obtato.YmUtil;

namespace Obtato.YmWorkflow
{
    /// <summary>
    /// 製品ごとに多重起動を防ぐミューテックスです。
    /// </summary>
    public class ProductMutex : IDisposable
    {
        private readonly NamedGlobalMutex mutex;

        public ProductMutex(string name, ProductInfo product)
        {
            mutex = new NamedGlobalMutex(name + "_" + product.ModuleDefInfo.ID);
        }

        public bool IsLocked
        {
            get { return mutex.IsLocked; }
        }

        public bool Lock()
        {
            return mutex.Lock();
        }

        public void Unlock()
        {
            mutex.Unlock();
        }

        public void Dispose()
        {
            mutex.Dispose();
        }
    }
}
