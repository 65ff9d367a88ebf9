/*
 * Orders the shared-data list can use; New is 0 and the default.
 */
namespace Obtato.MessageCenter.Client.Model
{
    /// <summary>
    /// 共有データの並び順
    /// </summary>
    public enum SortType
    {
        New,
        Old,
        FileName,
        FileType,
        FolderName,
    }
}
