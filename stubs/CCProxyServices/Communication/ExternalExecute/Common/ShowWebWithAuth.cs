// Stand-in for the maker's common client library (CCProxy): opening a portal page signed in with
// the user's access token. The sign-in service can't be had here, so the page opens in the
// default browser without the automatic sign-in.
namespace Obtato.CommonApp.CCProxy.Communication.ExternalExecute.Common
{
    using System;
    using System.Diagnostics;

    public class ShowWebWithAuth
    {
        /// <summary>
        /// ページを開きます。
        /// </summary>
        /// <param name="owner">呼び出し元のウィンドウ</param>
        /// <param name="url">URL</param>
        /// <param name="isModal">呼び出し元を待たせるかどうか</param>
        /// <param name="checkContract">契約を確認するかどうか</param>
        public void Execute(IntPtr owner, string url, bool isModal, bool checkContract = false)
        {
            using (Process.Start(new ProcessStartInfo(url) { UseShellExecute = true }))
            {
            }
        }
    }
}
