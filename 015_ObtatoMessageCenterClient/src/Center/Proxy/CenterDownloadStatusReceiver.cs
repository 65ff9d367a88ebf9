/*
 * Turns the startup module's callback-driven centre download into a blocking call. Download passes
 * Receive as the callback, Receive keeps each status and sets the event when the end marker
 * arrives, and Download waits on that event before returning the last status kept. The class
 * derives from MarshalByRefObject, so the other AppDomain calls back into this same instance.
 */
namespace Obtato.MessageCenter.Client.Center.Proxy
{
    using System;
    using System.IO;
    using System.Threading;

    /// <summary>
    /// スタートアップ（YmStartupUI.exe）の AppDomain から、情報配信サーバーのダウンロードの状態を受け取る
    /// （結果の状態の後に、ダウンロードのスレッドの終わりとして Done が届く）
    /// </summary>
    internal sealed class CenterDownloadStatusReceiver : MarshalByRefObject
    {
        /// <summary>
        /// ダウンロードのスレッドの終わり（YmStartupUI.exe の CenterDownloadStatus.Done）
        /// </summary>
        private const int Done = -800;

        private readonly ManualResetEvent done = new ManualResetEvent(false);

        private int status;

        /// <summary>
        /// 製品の FAQ とお知らせをディレクトリへダウンロードし、終わるまで待って結果の状態を返します。
        /// </summary>
        public static int Download(IProxyEntryPoint proxy, string directory)
        {
            var receiver = new CenterDownloadStatusReceiver();
            // If the proxy declines to start, nothing waits and the field's default status 0 is
            // returned.
            if (proxy.StartCenterDownloadWithCallback(Path.Combine(directory, ObtatoFAQ.FileName), Path.Combine(directory, ObtatoInfo.FileName), true, 0, receiver.Receive))
            {
                receiver.done.WaitOne();
            }

            return receiver.status;
        }

        /// <summary>
        /// ダウンロードの状態を受け取ります。
        /// </summary>
        public void Receive(int value)
        {
            if (value == Done)
            {
                this.done.Set();
            }
            else
            {
                this.status = value;
            }
        }
    }
}
