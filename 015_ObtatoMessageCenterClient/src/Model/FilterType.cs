/*
 * Either every shared-data item or only unread ones; All is 0 and the default.
 */
namespace Obtato.MessageCenter.Client.Model
{
    /// <summary>
    /// 共有データの絞り込み
    /// </summary>
    public enum FilterType
    {
        All,
        Unread,
    }
}
