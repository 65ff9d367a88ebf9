/*
 * Downloads one module into a ".part" file next to its final path, and only after a successful
 * finish moves it into place and sets OutputFilePath. The WebClient's progress and completion
 * events are raised again with the downloader as sender. A cancel or error removes the partial
 * file, and a failed move is reported as the completion error. Dispose releases the client, after
 * which CancelAsync does nothing.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using Obtato.YmUtil.Toolkit;

namespace Obtato.YmWorkflow.Downloader
{
    /// <summary>
    /// モジュールを 1 件ダウンロードします。一時ファイルに受信し、完了してから保存先へ移します。
    /// 保存先はアプリケーションデータ\Obtato\Download\&lt;モジュールID&gt;\&lt;ファイル名&gt; です。
    /// </summary>
    public class ModuleDownloader : IDisposable
    {
        private readonly IDownloadableModule module;
        private WebClient client;

        public ModuleDownloader(IDownloadableModule module)
        {
            this.module = module;
        }

        public event DownloadProgressChangedEventHandler DownloadProgressChanged;
        public event AsyncCompletedEventHandler DownloadFileCompleted;

        /// <summary>ダウンロードしたファイルのパス(完了するまで null)</summary>
        public string OutputFilePath { get; private set; }

        /// <summary>ダウンロード済みかどうか</summary>
        public static bool IsDownloaded(IDownloadableModule module)
        {
            // Only the final file counts, so a leftover ".part" file reads as not downloaded; the
            // call also creates the Download folder.
            return File.Exists(GetDownloadedModulePath(module));
        }

        /// <summary>ダウンロードしたファイルのパス</summary>
        public static string GetDownloadedModulePath(IDownloadableModule module)
        {
            // Example: module_id 42 and FileName "a.msi" give %AppData%\Obtato\Download\42\a.msi.
            return Path.Combine(Path.Combine(FilePath.GetObtatoAppDataDir("Download"), module.module_id.ToString()), module.FileName);
        }

        /// <summary>非同期にダウンロードを開始します。</summary>
        public void DownloadModuleAsync()
        {
            string path = GetDownloadedModulePath(module);
            string temp = path + ".part";
            // The per-module folder must exist before WebClient writes the temporary file into it.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            client = new WebClient();
            client.DownloadProgressChanged += (s, e) =>
            {
                var handler = DownloadProgressChanged;
                if (handler != null)
                    handler(this, e);
            };
            client.DownloadFileCompleted += (s, e) =>
            {
                Exception error = e.Error;
                if (!e.Cancelled && error == null)
                {
                    try
                    {
                        // Any earlier copy is deleted first because File.Move fails when the
                        // destination exists.
                        if (File.Exists(path))
                            File.Delete(path);
                        File.Move(temp, path);
                        OutputFilePath = path;
                    }
                    catch (IOException ex)
                    {
                        // A failed move is passed on as the completion error, and OutputFilePath
                        // stays null.
                        error = ex;
                    }
                }
                else if (File.Exists(temp))
                {
                    File.Delete(temp);
                }
                var handler = DownloadFileCompleted;
                if (handler != null)
                    handler(this, new AsyncCompletedEventArgs(error, e.Cancelled, e.UserState));
            };
            // An invalid Url throws here, before any event is raised.
            client.DownloadFileAsync(new Uri(module.Url), temp);
        }

        /// <summary>ダウンロードを中止します。</summary>
        public void CancelAsync()
        {
            if (client != null)
                client.CancelAsync();
        }

        public void Dispose()
        {
            if (client != null)
            {
                client.Dispose();
                client = null;
            }
        }
    }
}
