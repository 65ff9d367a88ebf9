/*
 * Base of the update steps; each subclass does its work in Fire on a shared FireworkContext.
 */
using Obtato.YmUtil;

namespace Obtato.YmWorkflow.UpdateFireworks
{
    /// <summary>
    /// コンテキストを受け取って処理を行う花火の基底クラスです。
    /// </summary>
    public abstract class FireworksBase
    {
        protected static readonly Logger log = new Logger();

        public abstract void Fire(FireworkContext context);
    }
}
