/*
 * Keeps the message center to one instance per session. The first instance holds a named mutex;
 * a later one finds it held, signals the first instance's show-window event (which
 * TaskWindowManager waits on) and fails with ApplicationAlreadyRunningException.
 */
namespace Obtato.MessageCenter.Client
{
    using System.Threading;

    internal static class ApplicationInstance
    {
        /// <summary>
        /// 起動中であることを示すミューテックスの名前
        /// </summary>
        internal const string MutexName = "Local\\Obtato.MessageCenter";

        /// <summary>
        /// ウィンドウの表示を依頼するイベントの名前
        /// </summary>
        internal const string ShowWindowEventName = "Local\\Obtato.MessageCenter.ShowWindow";

        /// <summary>
        /// 起動中のミューテックスを取得します。既に起動中の場合はそのウィンドウの表示を依頼して例外を送出します。
        /// </summary>
        public static Mutex Acquire()
        {
            bool createdNew;
            var mutex = new Mutex(true, MutexName, out createdNew);
            if (!createdNew)
            {
                mutex.Dispose();
                SignalShowWindow();
                throw new ApplicationAlreadyRunningException();
            }

            return mutex;
        }

        private static void SignalShowWindow()
        {
            EventWaitHandle showWindow;
            if (EventWaitHandle.TryOpenExisting(ShowWindowEventName, out showWindow))
            {
                using (showWindow)
                {
                    showWindow.Set();
                }
            }
        }
    }
}
