/*
 * Whether a refresh came from the timer or a user.
 */
namespace Obtato.MessageCenter.Client.Center
{
    /// <summary>
    /// 更新の契機
    /// </summary>
    public enum RefreshMode
    {
        Automatic,
        Manual,
    }
}
