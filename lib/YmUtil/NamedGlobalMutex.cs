/*
 * A named mutex seen by every session of the machine ("Global\" name). Lock takes it without
 * waiting and tells whether this object now holds it; a mutex left by a process that died counts
 * as taken over.
 */
using System;
using System.Threading;

namespace Obtato.YmUtil
{
    /// <summary>
    /// システム全体で一意な名前付きミューテックス
    /// </summary>
    public class NamedGlobalMutex : IDisposable
    {
        private readonly Mutex mutex;

        public NamedGlobalMutex(string name)
            : this(@"Global\", name)
        {
        }

        protected NamedGlobalMutex(string prefix, string name)
        {
            this.mutex = new Mutex(false, prefix + name);
        }

        /// <summary>
        /// ミューテックスを保持しているかどうか
        /// </summary>
        public bool IsLocked
        {
            get;
            private set;
        }

        /// <summary>
        /// ミューテックスを待たずに取得する
        /// </summary>
        /// <returns>取得できた場合 true、他が保持している場合 false</returns>
        public bool Lock()
        {
            if (!IsLocked)
            {
                try
                {
                    IsLocked = mutex.WaitOne(0, false);
                }
                catch (AbandonedMutexException)
                {
                    IsLocked = true;
                }
            }
            return IsLocked;
        }

        /// <summary>
        /// 保持しているミューテックスを解放する
        /// </summary>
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
            Unlock();
            mutex.Close();
        }
    }
}
