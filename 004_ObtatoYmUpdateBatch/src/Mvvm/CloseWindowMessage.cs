/*
 * Empty marker message whose type alone tells a registered view to close its window.
 */
namespace Obtato.YmUpdateBatch.Mvvm
{
    /// <summary>
    /// ウインドウを閉じるよう伝えるためのメッセージです。
    /// メッセージを受け取るウインドウ側は、CloseWindowMessageを受信するためのBehaviorが必要です。
    /// </summary>
    class CloseWindowMessage
    {
        public CloseWindowMessage()
        {
        }
    }
}
