/*
 * START_TIME is explicitly 1, so default(PROCESS_INFORMATION), which is 0, names no member.
 */
namespace Obtato.Drive.OLRenkei.Interface
{
    /// <summary>
    /// ログに書く処理の区切り
    /// </summary>
    public enum PROCESS_INFORMATION
    {
        START_TIME = 1,
    }
}
