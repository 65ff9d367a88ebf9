/*
 * Downloads modules one after another, each through its own ModuleDownloader. The completion
 * handler of one download starts the next by advancing index and calling Next again. Completed
 * ends the run in one of three ways: with Cancelled, with the first Error, or with neither after
 * the last module. ModuleDownloaded fires after each success, and ProgressChanged forwards the
 * current module's progress. The sync lock keeps CancelAsync and Next from interleaving over
 * cancelled and current.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Obtato.YmWorkflow.Downloader
{
    /// <summary>
    /// 複数のモジュールを順にダウンロードし、1 件ごとの完了と全体の完了を通知します。
    /// </summary>
    public class MultiDownloader
    {
        /// <summary>
        /// The sequence is copied once, so later changes to the source do not affect a running
        /// download.
        /// </summary>
        private readonly List<IDownloadableModule> modules;
        private readonly object sync = new object();
        private ModuleDownloader current;
        /// <summary>
        /// Position of the module to fetch next; it advances only after a success.
        /// </summary>
        private int index;
        private bool cancelled;

        public MultiDownloader(IEnumerable<IDownloadableModule> modules)
        {
            this.modules = modules.ToList();
        }

        public event EventHandler<Status> Completed;
        public event EventHandler<ModuleDownloadedEventArgs> ModuleDownloaded;
        public event EventHandler<ProgressChangedEventArgs> ProgressChanged;

        /// <summary>ダウンロードを開始します。</summary>
        public void DownloadAsync()
        {
            // Because these are reset here, a second call starts over from the first module.
            index = 0;
            cancelled = false;
            Next();
        }

        /// <summary>ダウンロードを中止します。Completed に Cancelled が通知されます。</summary>
        public void CancelAsync()
        {
            lock (sync)
            {
                cancelled = true;
                if (current != null)
                    current.CancelAsync();
            }
        }

        private void Next()
        {
            lock (sync)
            {
                // A cancel that lands between two modules is caught here, before the next download
                // starts.
                if (cancelled)
                {
                    OnCompleted(new Status(true, null));
                    return;
                }
                // With an empty list, DownloadAsync raises Completed at once, synchronously within
                // the call.
                if (index >= modules.Count)
                {
                    OnCompleted(new Status(false, null));
                    return;
                }
                IDownloadableModule module = modules[index];
                current = new ModuleDownloader(module);
                current.DownloadProgressChanged += (s, e) =>
                {
                    var handler = ProgressChanged;
                    if (handler != null)
                        handler(this, new ProgressChangedEventArgs(module, new Progress(e.ProgressPercentage, e.BytesReceived, e.TotalBytesToReceive)));
                };
                current.DownloadFileCompleted += (s, e) =>
                {
                    ((ModuleDownloader)s).Dispose();
                    // The cancel flag wins even after a successful download: that module's file
                    // stays in place, but ModuleDownloaded is not raised for it.
                    if (e.Cancelled || cancelled)
                    {
                        OnCompleted(new Status(true, null));
                        return;
                    }
                    if (e.Error != null)
                    {
                        // The first failure ends the run; later modules are not attempted.
                        OnCompleted(new Status(false, e.Error));
                        return;
                    }
                    var handler = ModuleDownloaded;
                    if (handler != null)
                        handler(this, new ModuleDownloadedEventArgs(module));
                    index++;
                    // Example with three modules: after the third success, index is 3 and this
                    // call raises Completed with neither Cancelled nor Error.
                    Next();
                };
                // The download starts inside the lock, so CancelAsync cannot run until current
                // refers to this download.
                current.DownloadModuleAsync();
            }
        }

        private void OnCompleted(Status status)
        {
            var handler = Completed;
            if (handler != null)
                handler(this, status);
        }

        /// <summary>ダウンロード全体の結果</summary>
        public class Status : EventArgs
        {
            public Status(bool cancelled, Exception error)
            {
                Cancelled = cancelled;
                Error = error;
            }

            public bool Cancelled { get; private set; }
            public Exception Error { get; private set; }
        }

        /// <summary>1 件のダウンロード完了</summary>
        public class ModuleDownloadedEventArgs : EventArgs
        {
            public ModuleDownloadedEventArgs(IDownloadableModule module)
            {
                Module = module;
            }

            public IDownloadableModule Module { get; private set; }
        }

        /// <summary>ダウンロード中のモジュールの進捗</summary>
        public class ProgressChangedEventArgs : EventArgs
        {
            public ProgressChangedEventArgs(IDownloadableModule module, Progress progress)
            {
                Module = module;
                Progress = progress;
            }

            public IDownloadableModule Module { get; private set; }
            public Progress Progress { get; private set; }
        }

        /// <summary>進捗の値</summary>
        public class Progress
        {
            private readonly int percentage;
            private readonly long received;
            private readonly long total;

            public Progress(int percentage, long received, long total)
            {
                this.percentage = percentage;
                this.received = received;
                this.total = total;
            }

            /// <summary>
            /// Each getter returns the value passed in, which comes from the current module alone.
            /// </summary>
            public int GetAverageValue() { return percentage; }
            public long GetAverageBytesReceived() { return received; }
            public long GetAverageTotalBytesToReceive() { return total; }
        }
    }
}
