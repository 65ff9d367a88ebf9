/*
 * Describes a module to fetch: Url is the source, and module_id and FileName form its local
 * download path.
 */
namespace Obtato.YmWorkflow.Downloader
{
    /// <summary>
    /// ダウンロードできるモジュールです。
    /// </summary>
    public interface IDownloadableModule
    {
        long module_id { get; }
        string module_name { get; }
        /// <summary>配信元の URL</summary>
        string Url { get; }
        /// <summary>保存するファイル名</summary>
        string FileName { get; }
    }
}
