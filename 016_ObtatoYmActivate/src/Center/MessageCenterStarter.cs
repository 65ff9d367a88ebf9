/*
 * Launches the message center client as a separate process without blocking the caller.
 * AsyncStartProcess checks the product generation, reads the grade's product ID and queues
 * StartProcess through a delegate's BeginInvoke. StartProcess can first wait for a given thread to
 * end, then builds the executable path from the assembly location and starts it with a product
 * argument. StartProcessCallback ends the call and drops any failure.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using Obtato.IxroTo.BizLogic.ProductApp;

namespace Obtato.YmActivate.Center
{
    /// <summary>
    /// センターメッセージを取得するプロセスの起動を制御するクラス
    /// </summary>
    internal static class MessageCenterStarter
    {
        #region 定数

        //YmMcClientの格納先
        private const string RelativeFilePath = @"mc\YmMcClient.exe";
        //メッセージ取得起動時に必要なコマンドライン引数
        private const string CommandLineParameter = @"/S:PRODUCT";

        #endregion

        /// <summary>
        /// メッセージセンターの起動を非同期に実行する。
        /// </summary>
        /// <param name="productInfo">現在の製品情報</param>
        public static void AsyncStartProcess(ProductInfo productInfo)
        {
            AsyncStartProcess(null, productInfo);
        }

        /// <summary>
        /// メッセージセンターの起動を非同期に実行する。
        /// </summary>
        /// <param name="thread">スレッド開始前に参照するスレッド</param>
        /// <param name="productInfo">現在の製品情報</param>
        public static void AsyncStartProcess(Thread thread, ProductInfo productInfo)
        {
            ModuleDefInfo moduleDefininfo = productInfo.ModuleDefInfo;
            // Nothing is started without module definitions or for a generation below 14.
            if (moduleDefininfo == null || moduleDefininfo.Generation < 14)
            {
                // 無償起動などセンター参照しないモード。
                return;
            }

            // Stays null when there is no current grade, and then the argument carries no product
            // ID.
            uint? gradeDefinfoProductID = null;
            ModuleDefInfo.GradeDefInfo definfo = productInfo.GetCurrentGradeDefInfo();
            if (definfo != null)
            {
                gradeDefinfoProductID = definfo.ProductID;
            }

            Action<Thread, uint?> parameterized = new Action<Thread, uint?>(StartProcess);
            // The delegate itself is passed as the async state so that the callback can call
            // EndInvoke on it.
            parameterized.BeginInvoke(thread, gradeDefinfoProductID, new AsyncCallback(StartProcessCallback), parameterized);
        }

        /// <summary>
        /// メッセージセンターの起動処理。
        /// 同期実行のため、非同期実行の場合はこのメソッドを直接使用せずに、<see cref="AsyncStartProcess(Thread,ProductInfo)"/>メソッドを直接使用します。
        /// </summary>
        /// <param name="thread">この処理の実行前に終了してほしいスレッド</param>
        /// <param name="productID">製品ID</param>
        private static void StartProcess(Thread thread, uint? productID)
        {
            if (thread != null)
            {
                // Blocks the pool thread, not the caller, until the given thread finishes.
                thread.Join();
            }

            // 起動確認
            string processPath = System.Reflection.Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName;
            processPath = Path.GetDirectoryName(processPath);
            // Example: an assembly at D:\Base\ShellSvr\x.dll gives D:\Base\ShellSvr, then D:\Base,
            // then D:\Base\mc\YmMcClient.exe.
            processPath = Path.GetDirectoryName(processPath);   //ShellSvrの1つ上のフォルダ
            processPath = Path.Combine(processPath, RelativeFilePath);

            string param = CommandLineParameter;
            if (productID.HasValue)
            {
                // 製品IDがnullでない次は製品IDを付与する。
                param = string.Format("{0}:{1}", CommandLineParameter, productID.Value);
            }

            // 起動実行
            using (Process.Start(new ProcessStartInfo()
            {
                FileName = processPath,
                Arguments = param, // コマンドライン引数。
                WorkingDirectory = Path.GetDirectoryName(processPath),
            })) { }
        }

        /// <summary>
        /// メッセージセンターの起動処理完了時に自動的に参照されるメソッド。
        /// 内容でエラーがあった場合はユーザーに起動失敗を提示するのではなく、勝手に行わないようにします。
        /// </summary>
        /// <param name="result">非同期処理の情報</param>
        private static void StartProcessCallback(IAsyncResult result)
        {
            if (result.AsyncState is Action<Thread, uint?>)
            {
                try
                {
                    ((Action<Thread, uint?>)result.AsyncState).EndInvoke(result);
                }
                catch { }
            }
        }
    }
}
