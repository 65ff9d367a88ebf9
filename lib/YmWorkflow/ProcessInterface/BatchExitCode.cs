/*
 * Process exit codes for the online update module. Each English name that equals a Japanese name
 * is an alias of the same value, so 正常終了 and Success are both 0 and compare equal. Codes without
 * an alias, such as 4 or 9, have only one name. Because aliases share a value, ToString on 0 may
 * give either name, so compare values rather than names.
 */
namespace Obtato.YmWorkflow.ProcessInterface
{
    /// <summary>
    /// オンラインアップデートモジュール(実行処理)の終了コードです。
    /// 実行処理(日本語名)と選択処理(英語名)で同じ値を別の名前で参照します。
    /// </summary>
    public enum BatchExitCode
    {
        /// <summary>正常終了</summary>
        正常終了 = 0,
        Success = 正常終了,
        /// <summary>ダウンロードまたはインストールを利用者が中止した</summary>
        安全モード終了 = 1,
        UserCanceled = 安全モード終了,
        /// <summary>引数エラー</summary>
        引数エラー検出 = 2,
        /// <summary>多重起動(ほかのアップデートが実行中)</summary>
        多重起動検出 = 3,
        LoginBusiness = 多重起動検出,
        /// <summary>ダウンロード失敗</summary>
        ダウンロード失敗 = 4,
        /// <summary>インストール失敗</summary>
        インストール失敗 = 5,
        /// <summary>管理者権限がない</summary>
        管理者権限なし = 6,
        /// <summary>予期しないエラー</summary>
        SystemError = 7,
        /// <summary>導入済みのモジュールがない</summary>
        NoInstalledModule = 8,
        /// <summary>ディスクの空き容量不足</summary>
        InsufficientDiskFreeSpace = 9,
        /// <summary>OS の再起動が必要</summary>
        RebootRequired = 10,
        /// <summary>サーバー側の処理の延長</summary>
        LoginSystemProlony = 11,
        /// <summary>オンラインアップデートの再実行が必要</summary>
        DecideRestart = 12,
        /// <summary>メジャーバージョンアップのインストール完了</summary>
        メジャーバージョンアップ = 13,
    }
}
