namespace Obtato.YmActivate
{
    // ダウンロード状態定義
    using Center;

    /// <summary>
    /// センタサーバとの通信結果
    /// </summary>
    public delegate void CenterDownloadFinishedCallback(
                                CenterDownloadStatus state,     // 通信結果
                                int lparam                     // 通信結果付随情報
                                                                // 通信結果成功の時：以後の通信シーケンスの後始末で使用するスレッドハンドル値、この値がゼロの時後始末不要
                                                                // 通信結果失敗の時：指定されたダウンロードライセンスファイルパス領域のバイト数、Null文字含む
                                                                // 通信結果キャンセルの時：この値はセットされない
    );
}
