/*
 * Closes the splash screen that a launcher shows while a program starts. The splash waits on a
 * named event; a request sets that event. When no splash is showing there is no event, and the
 * request does nothing.
 */
using System.Threading;

namespace Obtato.IxroTo.BizLogic
{
    /// <summary>
    /// スプラッシュの終了要求を行うクラス
    /// </summary>
    public static class SplashEventControl
    {
        /// <summary>
        /// スプラッシュ終了要求
        /// </summary>
        /// <param name="eventName">スプラッシュが待機しているイベント名</param>
        public static void RequestClose(string eventName)
        {
            EventWaitHandle splashEvent;
            if (EventWaitHandle.TryOpenExisting(eventName, out splashEvent))
            {
                using (splashEvent)
                {
                    splashEvent.Set();
                }
            }
        }
    }
}
