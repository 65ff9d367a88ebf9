namespace Obtato.CommonApp.CCProxy.Communication.ExternalExecute.Common
{
    using System;
    using System.Diagnostics;

    /// <summary>
    /// ヘルプページを既定のブラウザーで表示します。
    /// </summary>
    public class ShowWebHelpByUrl
    {
        /// <summary>
        /// URL を開きます。
        /// </summary>
        /// <param name="owner">呼び出し元のウィンドウ</param>
        /// <param name="url">URL</param>
        public void Execute(IntPtr owner, string url)
        {
            using (Process.Start(new ProcessStartInfo(url) { UseShellExecute = true }))
            {
            }
        }
    }
}
