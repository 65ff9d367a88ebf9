/*
 * Two base looks of the task icon: Normal, the default at 0, or Offline.
 */
namespace Obtato.MessageCenter.Client.Model
{
    /// <summary>
    /// タスクアイコンの基本状態
    /// </summary>
    public enum BaseTaskIconState
    {
        Normal,
        Offline,
    }
}
