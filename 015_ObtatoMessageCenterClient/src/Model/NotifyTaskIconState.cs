/*
 * The task icon's new-arrival mark; None is 0 and the default.
 */
namespace Obtato.MessageCenter.Client.Model
{
    /// <summary>
    /// タスクアイコンの新着通知状態
    /// </summary>
    public enum NotifyTaskIconState
    {
        None,
        AllNewer,
        ImportantNewer,
    }
}
