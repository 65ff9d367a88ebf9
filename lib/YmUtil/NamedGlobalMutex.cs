using System;
using System.Threading;

namespace Obtato.YmUtil
{
    /// <summary>
    /// 端末全体(全セッション)で共有する名前付きミューテックスです。
    /// </summary>
    public class NamedGlobalMutex : IDisposable
    {
        private Mutex mutex;

        public NamedGlobalMutex(string name)
        {
            mutex = new Mutex(false, @"Global\" + name);
        }

        /// <summary>ロックを保持しているかどうか</summary>
        public bool IsLocked { get; private set; }

        /// <summary>待たずにロックを取得します。ほかのプロセスが保持していれば false を返します。</summary>
        public bool Lock()
        {
            if (IsLocked)
                return true;
            try
            {
                IsLocked = mutex.WaitOne(0, false);
            }
            catch (AbandonedMutexException)
            {
                IsLocked = true;
            }
            return IsLocked;
        }

        /// <summary>ロックを解放します。</summary>
        public void Unlock()
        {
            if (IsLocked)
            {
                mutex.ReleaseMutex();
                IsLocked = false;
            }
        }

        public void Dispose()
        {
            if (mutex != null)
            {
                Unlock();
                mutex.Close();
                mutex = null;
            }
        }
    }
}
