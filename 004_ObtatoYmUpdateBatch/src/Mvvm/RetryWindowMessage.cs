namespace Obtato.YmUpdateBatch.Mvvm
{
    /// <summary>
    /// 再試行ウインドウを使用させるためのメッセージです。
    /// </summary>
    class RetryWindowMessage
    {
        /// <summary>
        /// 再試行ウインドウの結果を取得または設定します。
        /// </summary>
        public bool? Result { get; set; }

        public RetryWindowMessage()
        {
        }
    }
}
