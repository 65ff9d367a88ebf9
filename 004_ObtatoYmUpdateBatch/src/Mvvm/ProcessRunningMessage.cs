/*
 * Message that carries, as a single string, the running processes that use the product being
 * updated, for the view that reports them.
 */
namespace Obtato.YmUpdateBatch.Mvvm
{
    /// <summary>
    /// アップデートが必要な弥生製品を使用しているプロセスが起動している場合のメッセージです。
    /// メッセージを受け取るウインドウ側は、ProcessRunningMessageを受信するためのBehaviorが必要です。
    /// </summary>
    class ProcessRunningMessage
    {
        public ProcessRunningMessage(string processList)
        {
            this.ProcessList = processList;
        }

        /// <summary>
        /// 起動しているプロセスのリストを取得します。
        /// </summary>
        public string ProcessList { get; private set; }
    }
}
