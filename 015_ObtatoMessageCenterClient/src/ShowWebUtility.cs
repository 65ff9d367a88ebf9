/*
 * Opens a URL through the shell after checking it with the process-start limiter, and logs any
 * failure under the maintenance code and message the caller supplies.
 */
using System;
using System.Diagnostics;
using Obtato.MessageCenter.Client.Log;
using System.Management;

namespace Obtato.MessageCenter.Client
{
    public static class ShowWebUtility
    {
        /// <summary>
        /// 指定したWebページを表示します。
        /// </summary>
        /// <param name="url">Webページのurl</param>
        /// <param name="errMaincode">Web表示に失敗した場合にログへ出力するメンテナンスコードのメインコード</param>
        /// <param name="errSubCode">Web表示に失敗した場合にログへ出力するメンテナンスコードのサブコード</param>
        /// <param name="errString">Web表示に失敗した場合にログへ出力するメッセージ</param>
        public static void ShowWeb(string url, int errMaincode, int errSubCode, string errString)
        {
            try
            {
                // A relative or malformed url throws here and is logged by the catch below, so
                // nothing is started.
                var uri = new Uri(url);
                ProcessStartInfo info = new ProcessStartInfo(uri.AbsoluteUri);
                // If the limiter refuses, the method returns without starting anything and without
                // logging.
                if (!ProcessStartLimitter.Instance.CanStartProcess(info))
                {
                    // 起動できない場合は処理を中断
                    return;
                }

                // Process.Start may return null when the URL is handed to a program that is
                // already running, and using accepts a null value.
                using (Process.Start(info))
                {
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(new MaintenanceCode(errMaincode, errSubCode), errString, ex);
            }
        }
    }
}
