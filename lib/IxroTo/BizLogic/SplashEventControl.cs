using System.Threading;

namespace Obtato.IxroTo.BizLogic
{
    /// <summary>
    /// 製品のスプラッシュ画面を閉じるための名前付きイベントを操作します。
    /// </summary>
    public static class SplashEventControl
    {
        /// <summary>スプラッシュ画面が待つイベントをシグナル状態にします。イベントがなければ何もしません。</summary>
        public static void RequestClose(string name)
        {
            EventWaitHandle handle;
            if (EventWaitHandle.TryOpenExisting(name, out handle))
            {
                using (handle)
                {
                    handle.Set();
                }
            }
        }
    }
}
