/*
 * Status codes for center download threads and results, for authentication outcomes and for
 * connection error kinds. MessageDescription attributes attach Japanese text to some of the
 * members.
 */
using Obtato.YmActivate.Common;

namespace Obtato.YmActivate.Center
{
    public enum ThreadStatus
    {
        [MessageDescription("未実行状態です。")]
        THREAD_UNTOUCHED = 0,
        [MessageDescription("正常終了状態です。")]
        THREAD_SUCCESS = 1,
        [MessageDescription("実行中状態です。")]
        THREAD_EXECUTEING = 2,
        [MessageDescription("中断状態です。")]
        THREAD_CANCEL = 3,
        [MessageDescription("異常終了状態です。")]
        THREAD_ERROR = 4
    }

    public enum CenterDownloadStatus
    {
        [MessageDescription("センタからのダウンロードライセンスの取得に成功しました。")]
        Success = 0,
        /// <summary>
        /// In CenterDownloadStatus, zero is success, positive values are unfinished states, and
        /// negative values cover timeout, errors, done and cancel.
        /// </summary>
        NotExecuted = 100,
        OnGoing = 200,
        Timeout = -100,
        NetworkError = -200,
        [MessageDescription("ダウンロードライセンスファイルの作成に失敗しました。")]
        FileError = -300,
        [MessageDescription("センタからのダウンロードライセンスの取得に失敗しました。")]
        Error = -400,
        Done = -800,
        Cancel = -900
    }

    public enum CenterAuthReason
    {
        入力ミス = 200,
        保有製品 = 400
    }

    public enum CenterAuthResult
    {
        OK = 100,
        NG = 200,
        Error = 900
    }

    public enum ConnectBaseErrorType
    {
        Default = 0,
        Network = 1,
        Receive = 2,
        Pipeline = 3,
        ServerProtocol = 4,
        Timeout = 5,
        Other = 6
    }
}
