/*
 * Runs a background loop that wakes once a minute and uploads logs through the abstract steps a
 * subclass supplies. On each tick it bumps a tick count persisted to a file, lets the subclass
 * purge old logs, and, when the network is up and the current interval has passed, uploads each
 * sub key's folder in turn. One SendData per sub key is kept across ticks in a dictionary, so an
 * unfinished batch keeps growing until it fills or is sent. If no sub key gets anything sent, the
 * interval doubles up to 60 minutes. A success resets the tick count and the interval.
 */
namespace Obtato.MessageCenter.Client.Log.Send.Base
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.ComponentModel;
    using Obtato.MessageCenter.Client.OLRenkei.Model;
    using Obtato.CommonApp.CCProxy.Communication.Communicate;
    using System.Net.NetworkInformation;
    using System.Text;
    using System.Linq;
    using System.Threading;
    using Obtato.CommonApp.CCProxy.Communication.Properties;
    using System.Runtime.Serialization;
    using System.Runtime.Serialization.Json;

    public abstract class BackgroundUploadBase : IDisposable
    {
        protected readonly int MaxStockDay;
        /// <summary>
        /// Number of one-minute ticks in MaxStockDay days. With 3 days this is 3 * 24 * 60 * 1 =
        /// 4320.
        /// </summary>
        protected readonly int MaxSendCount;
        protected readonly int SendCountWritingSpan;
        protected readonly string CountFile;
        /// <summary>
        /// The count file in the configuration folder under roaming AppData. It keeps the tick
        /// count across restarts.
        /// </summary>
        protected readonly string CountFullPath;

        /// <summary>
        /// Length of one loop tick in minutes. It also scales MaxSendCount.
        /// </summary>
        private readonly int _intervalMin = 1;
        internal MaintenanceCode mcode = new MaintenanceCode(80006);

        /// <summary>
        /// The base send interval. It is also the value the interval returns to after a successful
        /// round.
        /// </summary>
        private int _waitMin;
        /// <summary>
        /// Start time of the last send attempt. It stays null until the first attempt, so the first
        /// eligible tick sends at once.
        /// </summary>
        private DateTime? _lastAccessDateTime;

        protected LoginInfo _loginInfo = null;

        private BackgroundWorker _workerThread;

        public bool IsBusy
        {
            get
            {
                if (this._workerThread == null)
                {
                    return false;
                }
                return this._workerThread.IsBusy;
            }
        }

        public BackgroundUploadBase(int waitMin
            , int maxStockDay
            , int sendCountWritingSpan
            , string countFile)
        {
            this._waitMin = waitMin;
            this.MaxStockDay = maxStockDay;
            this.MaxSendCount = maxStockDay * 24 * 60 * this._intervalMin;
            this.SendCountWritingSpan = sendCountWritingSpan;
            this.CountFile = countFile;

            this.CountFullPath
                = Path.Combine(
                    Path.Combine(
                        Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)
                            , Resources.Folder_Configuration)
                            , CountFile);
        }

        /// <summary>
        /// Creates the worker lazily, so StartProcess after Dispose builds a new one.
        /// </summary>
        private void Initialize()
        {
            if (this._workerThread == null)
            {
                //BackgroundWorkerのセットアップ
                this._workerThread = new BackgroundWorker();
                this._workerThread.DoWork += WorkerThread_DoWork;
                this._workerThread.WorkerSupportsCancellation = true;
            }
        }

        private void KillBackgroundWorker()
        {
            if (this._workerThread != null)
            {
                if (this._workerThread.IsBusy)
                {
                    this._workerThread.CancelAsync();
                }
                this._workerThread.DoWork -= WorkerThread_DoWork;
                this._workerThread.Dispose();
                this._workerThread = null;
            }
        }

        ~BackgroundUploadBase()
        {
            this.Dispose();
        }

        public void Dispose()
        {
            this.KillBackgroundWorker();
        }

        /// <summary>
        /// Does nothing if the worker is already running, so repeated calls never start a second
        /// loop.
        /// </summary>
        public void StartProcess()
        {
            this.Initialize();
            if (!this._workerThread.IsBusy)
            {
                this._workerThread.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Only requests cancellation. The loop sees it after its current sleep, so stopping can
        /// take up to one tick and never interrupts an upload in progress.
        /// </summary>
        public void StopProcess()
        {
            if (this._workerThread != null
                && this._workerThread.IsBusy)
            {
                this._workerThread.CancelAsync();
            }
        }

        private void WorkerThread_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker bw = sender as BackgroundWorker;

            TimeSpan timerInterval = TimeSpan.FromMinutes(this._intervalMin);

            int currentWaitMin = this._waitMin;
            TimeSpan workInterval = TimeSpan.FromMinutes(this._waitMin);
            // Continues from the persisted count, so the time since the last success also includes
            // earlier runs.
            int sendCount = this.ReadLogUploadTrialCount();
            // One pending batch per sub key, kept between ticks.
            Dictionary<string, SendData> sendDataDic = new Dictionary<string, SendData>();
            while (true)
            {
                // The sleep comes first, so the first check happens one tick after start.
                Thread.Sleep(timerInterval);
                try
                {
                    Logger.Instance.Debug(this.mcode, "ログ送信チェック開始", null);

                    if (bw.CancellationPending)
                    {
                        e.Cancel = true;
                        break;
                    }

                    //5の倍数の呼ばれ方しない、
                    //ただし、if判定に引っかからず、並行しての実行はないので、
                    //インクリメントで対応
                    if (sendCount < MaxSendCount)
                    {
                        sendCount++;
                        this.WriteLogUploadTrialCount(sendCount);
                    }

                    //送信に関係なく削除判定を行う。
                    if (this.DeleteOldLog(sendCount).Any())
                    {
                        sendDataDic.Clear();
                    }

                    // NWが不調だったら処理を抜ける
                    if (!NetworkInterface.GetIsNetworkAvailable())
                    {
                        continue;
                    }

                    // 送信タイミングでないならば抜ける
                    if (!IsScheduledTime(DateTime.Now
                        , workInterval))
                    {
                        continue;
                    }

                    Logger.Instance.Debug(
                        this.mcode
                        , string.Format("ログ送信間隔を超えているため、送信を試行({0}/{1})"
                        , (this._lastAccessDateTime == null) ? 0 : (DateTime.Now - this._lastAccessDateTime.Value).TotalSeconds
                        , workInterval.TotalSeconds)
                        , null);

                    // Recorded before sending, so the next interval is measured from the start of
                    // this attempt.
                    this._lastAccessDateTime = DateTime.Now;

                    bool sendSuccess = false;

                    var subKey = this.GetSubDirKey();

                    // Pending batches of sub keys no longer reported are discarded. This happens,
                    // for example, when the hashed user key disappears after logout.
                    sendDataDic
                        .Keys.Where(k => !subKey.Contains(k)).ToList()
                        .ForEach(k => sendDataDic.Remove(k));

                    // For each key: remove empty files, move logs to temp, build batches, send.
                    // Each step relies on the previous one having filled the temp folder.
                    foreach (string suffixName in subKey)
                    {
                        SendData sendData;
                        if (sendDataDic.ContainsKey(suffixName))
                        {
                            sendData = sendDataDic[suffixName];
                        }
                        else
                        {
                            sendData = new SendData();
                            sendDataDic.Add(suffixName, sendData);
                        }
                        string dir = GetUploadTargetDir(suffixName);

                        this.DeleteTrash(dir);
                        this.GetUploadTargetFile(dir);

                        var makeFileList = this.CreateFile(dir, sendData);

                        bool? success = this.UploadFile(dir, makeFileList);
                        // True or null means at least one batch of this key was sent.
                        sendSuccess |= (success != false);

                        // 送信失敗
                        // 後の送信処理のため、送信できなかった場合、
                        // tempフォルダに入れてソースのファイルを削除しておく
                        if (success != true)
                        {
                            foreach (SendData unsentData in makeFileList)
                            {
                                unsentData.ChangeToJsonFile(GetTempDirectory(dir));
                            }
                            // 特定IDから先、送信はしない
                            break;
                        }
                    }

                    if (!sendSuccess)
                    {
                        // 送信失敗時は、送信間隔を2倍にする
                        currentWaitMin = Math.Min(currentWaitMin * 2, 60);
                        workInterval = TimeSpan.FromMinutes(currentWaitMin);
                        continue;
                    }

                    //送信カウントを保持
                    if (sendCount >= SendCountWritingSpan)
                    {
                        sendCount = 0;
                        this.WriteLogUploadTrialCount(sendCount);
                    }
                    else
                    {
                        sendCount = 0;
                    }
                    //送信間隔をリセットする
                    currentWaitMin = this._waitMin;
                    workInterval = TimeSpan.FromMinutes(this._waitMin);
                }
                catch (Exception ex)
                {
                    Logger.Instance.Error(
                        this.mcode, "ログ送信処理に失敗しました。", ex);
                }
            }
        }

        protected abstract IEnumerable<string> GetSubDirKey();
        protected abstract string GetUploadTargetDir(string subKey);

        /// <summary>
        /// Deletes zero-length files at the top level of the folder only, so empty files are not
        /// moved or read as logs.
        /// </summary>
        protected virtual void DeleteTrash(string path)
        {
            //所定のフォルダ配下のすべての0byteファイルを削除する
            string allFileName = "*.*";

            var files
                = new List<FileInfo>(
                    new DirectoryInfo(path).GetFiles(allFileName)
                        .Where(w => w.Length == 0));

            foreach (FileInfo fi in files)
            {
                if (fi.Length == 0)
                {
                    try
                    {
                        File.Delete(fi.FullName);
                    }
                    catch (Exception ex)
                    {
                        Logger.Instance.Debug(this.mcode, "Delete失敗", ex);
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors the last two folder names under the system temp path. For example,
        /// AppData\Obtato\OpeLog\NotLogin maps to %TEMP%\OpeLog\NotLogin.
        /// </summary>
        protected string GetTempDirectory(string logDirectory)
        {
            return
                Path.Combine(
                    Path.Combine(
                        Path.GetTempPath()
                        , Path.GetFileName(Path.GetDirectoryName(logDirectory)))
                    , Path.GetFileName(logDirectory));
        }

        /// <summary>
        /// Returns true only if ReadObject finishes without throwing. Any exception yields false.
        /// </summary>
        protected bool IsValidJson(string json)
        {
            bool b = false;
            try
            {
                //DataContractJsonSerializerで、jsonから逆変換可能なら正常なjsonとする
                //(jsonのキー名のチェックはできない)
                var serializer = new DataContractJsonSerializer(typeof(JsonDummy));

                using (MemoryStream ms = new MemoryStream(
                            System.Text.Encoding.UTF8.GetBytes(json)))
                {
                    serializer.ReadObject(ms);
                    b = true;
                }
            }
            catch { /* 例外発生は正常ではないので無視 */ }
            return b;
        }

        [DataContract]
        private class JsonDummy
        {
        }

        /// <summary>
        /// One upload batch. SourceFiles are the files deleted once the batch is sent, BufferData
        /// is the comma-joined body, and JsonData is the wrapped document.
        /// </summary>
        protected class SendData
        {
            public List<System.IO.FileInfo> SourceFiles { get; set; }
            public bool IsCreateFile { get; set; }
            public StringBuilder BufferData { get; set; }
            public string JsonData { get; set; }

            /// <summary>
            /// Acts only on batches marked IsCreateFile. It writes the document to a random .json
            /// file, deletes the source pieces, and points the batch at the new file. Other batches
            /// are left as they are.
            /// </summary>
            public void ChangeToJsonFile(string dirPath)
            {
                if (IsCreateFile)
                {
                    FileInfo jsonFile
                        = new FileInfo(
                            Path.Combine(dirPath
                            , Path.GetRandomFileName() + ".json"));
                    using (StreamWriter sw = jsonFile.AppendText())
                    {
                        sw.Write(JsonData);
                    }

                    foreach (FileInfo fi in this.SourceFiles)
                    {
                        fi.Delete();
                    }
                    this.IsCreateFile = false;
                    this.BufferData = new StringBuilder();
                    this.SourceFiles = new List<FileInfo>() { jsonFile };
                }
            }

            /// <summary>
            /// Acts only on a batch holding exactly one file whose extension is exactly ".json".
            /// Its contents replace JsonData.
            /// </summary>
            public void LoadData()
            {
                if (this.SourceFiles.Count == 1
                    && this.SourceFiles[0].Extension == ".json")
                {
                    using (StreamReader sr = this.SourceFiles[0].OpenText())
                    {
                        JsonData = sr.ReadToEnd();
                    }
                }
            }

            public SendData()
            {
                this.SourceFiles = new List<FileInfo>();
                this.IsCreateFile = false;
                this.BufferData = new StringBuilder();
                this.JsonData = string.Empty;
            }
        }

        protected abstract void GetUploadTargetFile(string path);

        protected abstract IEnumerable<SendData> CreateFile(string path, SendData sendData);

        protected abstract bool? UploadFile(string path, IEnumerable<SendData> sendData);

        /// <summary>
        /// 送信タイミングかを判定
        /// </summary>
        /// <param name="dateTime">判定する日時</param>
        /// <param name="interval">送信間隔</param>
        /// <returns>true:送信タイミングである、false:送信タイミングではない</returns>
        private bool IsScheduledTime(DateTime dateTime, TimeSpan interval)
        {
            if (this._lastAccessDateTime != null)
            {
                return dateTime >= (this._lastAccessDateTime + interval);
            }
            return true;
        }

        /// <summary>
        /// Returns 0 when the file is missing or its text is not an integer.
        /// </summary>
        private int ReadLogUploadTrialCount()
        {
            int rtn = 0;
            if (File.Exists(this.CountFullPath))
            {
                int.TryParse(File.ReadAllText(this.CountFullPath), out rtn);
            }

            return rtn;
        }

        /// <summary>
        /// With a span of 3 and a cap of 4320, this writes at 0, 3, 6 and so on, and at 4320.
        /// </summary>
        private void WriteLogUploadTrialCount(int sendCount)
        {
            if (sendCount >= MaxSendCount
                || sendCount % SendCountWritingSpan == 0)
            {
                try
                {
                    File.WriteAllText(this.CountFullPath, sendCount.ToString());
                }
                catch (Exception ex)
                {
                    Logger.Instance.Debug(this.mcode, "SendCount書き込み失敗", ex);
                }
            }
        }

        protected abstract IEnumerable<FileInfo> DeleteOldLog(int sendCount);
    }
}
