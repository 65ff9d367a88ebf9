/*
 * Uploads per-user operation logs in batches: log files are moved into a temp folder, their valid
 * JSON lines are packed into size-capped batches, and each batch is sent to the collector. For
 * each sub key, the base loop calls GetUploadTargetDir, GetUploadTargetFile, CreateFile and
 * UploadFile in that order. A SendData passed into CreateFile carries the unfinished batch and its
 * files over from the previous round. Batches whose upload fails are rewritten by the base class
 * as .json files in the same temp folder, and CreateFile picks them up again as standalone
 * batches. DeleteOldLog purges old .log and .json files once the persisted tick count reaches its
 * cap.
 */
namespace Obtato.MessageCenter.Client.Log.Send
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using Obtato.MessageCenter.Client.Log.Send.Base;
    using Obtato.MessageCenter.Client.OLRenkei;
    using Obtato.CommonApp.CCProxy.Communication.Communicate;
    using System.Linq;
    using System.Text;
    using System.Security.Cryptography;
using Obtato.CommonApp.CCProxy.Communication.Properties;

    public class BehaviorHistoryUpload : BackgroundUploadBase
    {
        #region Field

        private static readonly int WAIT_MIN = 1;
        private static readonly int MAX_STOCK_DAY = 3;
        private static readonly int SEND_COUNT_WRITING_SPAN = 3;
        /// <summary>
        /// The cap on a batch's serialized size in UTF-8 bytes: 1048576 * 800 / 1000 with integer
        /// division is 838860.
        /// </summary>
        private static readonly int MAX_SIZE = 1024 * 1024 * 800 / 1000;
        private static readonly string JsonPrefix = "{\"Data\":[";
        private static readonly string JsonSuffix = "]}";
        private static readonly string LogUploadTrialCount = "OpeLogCount.dat";
        #endregion

        #region Constructor

        /// <summary>
        /// クラスの新しいインスタンスを初期化します。
        /// </summary>
        public BehaviorHistoryUpload()
            : base(WAIT_MIN
                  , MAX_STOCK_DAY
                  , SEND_COUNT_WRITING_SPAN
                  , LogUploadTrialCount
                  )
        {
        }
        #endregion

        #region Method

        /// <summary>
        /// The keys are processed in list order, and the base loop stops at the first key whose
        /// upload does not fully succeed, so a logged-in user's hashed key is always tried before
        /// "NotLogin".
        /// </summary>
        protected override IEnumerable<string> GetSubDirKey()
        {
            List<string> rtn = new List<string>();
            // Stored in the base-class field, so the login state read here is shared with the rest
            // of the upload round.
            this._loginInfo = Common.GetLoginInfoEx();
            if (this._loginInfo != null && !string.IsNullOrEmpty(this._loginInfo.ObtatoId))
            {
                rtn.Add(calcMd5(this._loginInfo.UserId));
            }
            rtn.Add("NotLogin");

            return rtn;
        }

        /// <summary>
        /// Appends the sub key to the roaming AppData folder path. CreateDirectory does nothing if
        /// the folder already exists, so this is called every round.
        /// </summary>
        protected override string GetUploadTargetDir(string subKey)
        {
            string rtn = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)
                + "\\Obtato\\OpeLog\\"
                , subKey);
            Directory.CreateDirectory(rtn);
            return rtn;
        }

        /// <summary>
        /// Moves every file out of the log folder, whatever its extension, into the matching temp
        /// folder (see GetTempDirectory). The logs then get read and deleted from a folder separate
        /// from the one where new logs appear.
        /// </summary>
        protected override void GetUploadTargetFile(string path)
        {
            string tempFolder = GetTempDirectory(path);
            if (!Directory.Exists(tempFolder))
            {
                Directory.CreateDirectory(tempFolder);
            }

            DirectoryInfo target = new DirectoryInfo(path);
            // ファイル名、タイムスタンプを保持しながら、
            // ファイル名を付け、一時フォルダに移動を行う
            foreach (FileInfo fi in target.GetFiles())
            {
                try
                {
                    // A random base name prevents clashes with files already waiting in the temp
                    // folder, and the original extension is kept so the "*.log" filter in
                    // CreateFile still matches.
                    fi.MoveTo(Path.Combine(tempFolder, Path.GetRandomFileName() + fi.Extension));
                }
                catch (Exception ex)
                {
                    // A file that cannot be moved stays in the log folder and is attempted again
                    // on the next round.
                    Logger.Instance.Debug(this.mcode, "Move失敗", ex);
                }
            }
        }

        /// <summary>
        /// Returns the batches to send. Full batches are marked IsCreateFile, the passed sendData
        /// is returned last if it holds data, and each waiting .json file follows as a batch of its
        /// own.
        /// </summary>
        protected override IEnumerable<SendData> CreateFile(string path, SendData sendData)
        {
            string tempFolder = GetTempDirectory(path);

            // Writes the given lines to a new .log file. Its timestamps are the source file's plus
            // offset milliseconds, so pieces split from one file keep their order when later
            // sorted by CreationTime.
            Func<FileInfo, StringBuilder, int, FileInfo> CreatePartialFile = (ofi, sb, offset) =>
            {
                FileInfo fi = new FileInfo(Path.Combine(tempFolder, Path.GetRandomFileName() + ".log"));
                using (StreamWriter sw = new StreamWriter(fi.FullName, true, Encoding.GetEncoding("Shift_JIS")))
                {
                    sw.Write(sb);
                }
                fi.CreationTime = ofi.CreationTime.AddMilliseconds(offset);
                fi.LastAccessTime = ofi.LastAccessTime.AddMilliseconds(offset);
                fi.LastWriteTime = ofi.LastWriteTime.AddMilliseconds(offset);
                return fi;
            };

            // Files already listed in the carried-over batch were read in an earlier round and are
            // skipped, so their lines are not added twice. The remaining files are read oldest
            // first.
            List<FileInfo> logFiles = new DirectoryInfo(tempFolder).GetFiles("*.log")
                 .Where(f => !sendData.SourceFiles.Any(fi => fi.Name == f.Name))
                 .OrderBy(o => o.CreationTime)
                 .ToList();

            // Continues from the carried-over JSON body, the comma-joined objects without the
            // wrapper.
            StringBuilder bufferData = new StringBuilder(sendData.BufferData.ToString());
            List<SendData> rtn = new List<SendData>();

            foreach (FileInfo fi in logFiles)
            {
                int offset = 0;
                StringBuilder destWork = new StringBuilder();

                bool splitLogFlg = false;
                // The log files are read as Shift_JIS.
                string[] lines = File.ReadAllLines(fi.FullName, Encoding.GetEncoding("Shift_JIS"));
                foreach (string line in lines)
                {
                    if (line.Trim().Length == 0)
                    {
                        continue;
                    }
                    //Jsonのため、UTF-8に変換
                    var sourceInBytes = Encoding.UTF8.GetBytes(line);
                    var convertLine = System.Text.Encoding.GetEncoding("UTF-8").GetString(sourceInBytes);

                    // Json形式でないものが含まれていたら処理対象から外す
                    if (!IsValidJson(convertLine))
                    {
                        Logger.Instance.Error(this.mcode, "不正な行を検出したため、スキップします。", null);
                        continue;
                    }

                    // Objects are joined with commas. The first object in an empty buffer gets no
                    // leading comma.
                    bufferData.Append(((bufferData.Length == 0) ? "" : ",") + convertLine);

                    // The size check covers the full wrapped document {"Data":[...]}, which is the
                    // string actually sent.
                    string json = JsonPrefix + bufferData.ToString() + JsonSuffix;
                    if (Encoding.UTF8.GetByteCount(json) >= MAX_SIZE)
                    {
                        // JsonData still holds the document from before the current line was
                        // appended. The closed batch therefore ends at the previous line and
                        // shares the current SourceFiles list.
                        SendData wkWithNew = new SendData
                        {
                            JsonData = sendData.JsonData,
                            IsCreateFile = true,
                            BufferData = null,
                            SourceFiles = sendData.SourceFiles
                        };
                        splitLogFlg = true;
                        // destWork holds this file's lines that went into the closed batch. They
                        // are saved as their own piece file, so the batch owns exactly the lines
                        // it contains.
                        wkWithNew.SourceFiles.Add(CreatePartialFile(fi, destWork, offset++));
                        rtn.Add(wkWithNew);

                        // A new list leaves the closed batch's file list untouched. The current
                        // line then starts the next batch, both in the JSON buffer and in the next
                        // piece file.
                        sendData.SourceFiles = new List<FileInfo>();
                        bufferData = new StringBuilder(convertLine);

                        destWork
                            = new StringBuilder(convertLine + Environment.NewLine);
                        json = JsonPrefix + bufferData.ToString() + JsonSuffix;
                    }
                    else
                    {
                        destWork.AppendLine(convertLine);
                    }

                    // Updated after every line, so when the loop ends, sendData is the still-open
                    // batch that can carry into later rounds.
                    sendData.JsonData = json;
                    sendData.BufferData = bufferData;
                }

                // After a split, the rest of the file's lines go into a last piece file owned by
                // the open batch. The original is then deleted because its whole content now lives
                // in the pieces.
                if (splitLogFlg)
                {
                    sendData.SourceFiles.Add(CreatePartialFile(fi, destWork, offset));
                    fi.Delete();
                }
                else
                {
                    sendData.SourceFiles.Add(fi);
                }
            }
            // An open batch with no lines is not returned.
            if (sendData.JsonData.Length > 0)
            {
                rtn.Add(sendData);
            }

            DirectoryInfo td = new DirectoryInfo(tempFolder);
            // Each .json file comes from a failed earlier upload. Its batch holds only the file,
            // and LoadData reads the JSON just before it is sent.
            foreach (FileInfo fi in td.GetFiles("*.json"))
            {
                rtn.Add(new SendData { SourceFiles = new List<FileInfo> { fi } });
            }
            return rtn;
        }

        /// <summary>
        /// Returns true when every batch was sent. It returns false when the first batch fails, and
        /// null when at least one batch was sent before a failure. The base loop treats both false
        /// and null as "convert the remaining batches to .json and stop".
        /// </summary>
        protected override bool? UploadFile(string path, IEnumerable<SendData> sendData)
        {
            string tempDataDir = GetTempDirectory(path);
            int trialSendCount = 0;
            List<string> dirList = new List<string>();

            try
            {
                foreach (var sd in sendData)
                {
                    // Fills JsonData only for single-.json batches. Batches built from .log lines
                    // already hold their document.
                    sd.LoadData();

                    // Linkへの送信
                    CollectorResult cr = new CollectorBiz().Execute(sd.JsonData);

                    // 送信が失敗した時
                    if (cr.Status == WAStatusCode.Error
                        || cr.Status == WAStatusCode.ResourceError
                        || cr.Status == WAStatusCode.WebError)
                    {
                        // Nothing is deleted for the failed batch, so its files remain for the
                        // conversion step in the base loop.
                        return (trialSendCount == 0) ? false : default(bool?);
                    }

                    // 送信が成功した時
                    sd.SourceFiles.ForEach(sf =>
                    {
                        sf.Delete();
                        string dir = sf.Directory.FullName;
                        if (!dirList.Contains(dir))
                        {
                            dirList.Add(dir);
                        }
                    });
                    // Clears the batch in place. When it is the carried-over object from the base
                    // class's dictionary, the next round then starts from an empty buffer.
                    sd.JsonData = string.Empty;
                    sd.SourceFiles.Clear();
                    sd.BufferData = new StringBuilder();
                    sd.IsCreateFile = false;

                    // Any status other than the three error statuses and Success still has its
                    // files deleted above, but it stops the upload here in the same way as a
                    // failure.
                    if (cr.Status != WAStatusCode.Success)
                    {
                        return (trialSendCount == 0) ? false : default(bool?);
                    }
                    trialSendCount += 1;
                }
            }
            finally
            {
                // Runs even on an early return. It removes each touched folder that ended with no
                // files.
                dirList.Select(dataDirPath => new DirectoryInfo(dataDirPath))
                    .ToList()
                    .ForEach(tempSubDir =>
                    {
                        if (tempSubDir.Exists && !tempSubDir.GetFiles().Any())
                        {
                            tempSubDir.Delete(true);
                        }
                    });
            }
            return true;
        }

        /// <summary>
        /// Returns the MD5 of the UTF-8 bytes as 32 lowercase hex characters, used as the per-user
        /// folder name.
        /// </summary>
        private string calcMd5(string srcStr)
        {
            MD5 md5 = MD5.Create();
            byte[] btyes = Encoding.UTF8.GetBytes(srcStr);
            byte[] hash = md5.ComputeHash(btyes);

            StringBuilder destStrBuilder = new StringBuilder();
            Array.ForEach(hash, curByte => destStrBuilder.Append(curByte.ToString("x2"))); //16進数

            return destStrBuilder.ToString();
        }

        /// <summary>
        /// Purges only when sendCount has reached MaxSendCount, meaning that many loop ticks have
        /// passed since the last successful send. It returns the deleted files so the caller can
        /// drop cached batches that may refer to them.
        /// </summary>
        protected override IEnumerable<FileInfo> DeleteOldLog(int sendCount)
        {
            List<FileInfo> rtn = new List<FileInfo>();

            if (sendCount >= MaxSendCount)
            {
                DirectoryInfo logDir
                    = new DirectoryInfo(
                        Path.Combine(
                            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)
                            , "Obtato\\OpeLog\\"
                            ));

                if (logDir.Exists)
                {
                    foreach (FileInfo fi in logDir.GetFiles("*", SearchOption.AllDirectories))
                    {
                        if (fi.Extension.ToLower() != ".log")
                        {
                            continue;
                        }

                        // The age is counted in whole days. For example, with MaxStockDay 3, a
                        // file created four days ago gives 4 and is deleted, while one created
                        // three days ago gives 3 and is kept.
                        if ((DateTime.Today - fi.CreationTime.Date).TotalDays <= MaxStockDay)
                        {
                            continue;
                        }

                        try
                        {
                            fi.Delete();
                            rtn.Add(fi);
                        }
                        catch (Exception ex)
                        {
                            Logger.Instance.Debug(this.mcode, "Delete失敗", ex);
                        }
                    }
                }

                // Path.GetTempPath() plus "OpeLog" is the parent of every folder that
                // GetTempDirectory builds for these logs, so this covers waiting pieces and .json
                // batches for all sub keys.
                DirectoryInfo jsonDir
                    = new DirectoryInfo(
                        Path.Combine(Path.GetTempPath(), "OpeLog\\"));

                if (jsonDir.Exists)
                {
                    foreach (FileInfo fi in jsonDir.GetFiles("*", SearchOption.AllDirectories))
                    {
                        if (!(new[] { ".log", ".json" }).Contains(fi.Extension.ToLower()))
                        {
                            continue;
                        }

                        if ((DateTime.Today - fi.CreationTime.Date).TotalDays
                            <= MaxStockDay)
                        {
                            continue;
                        }

                        try
                        {
                            fi.Delete();
                            rtn.Add(fi);
                        }
                        catch (Exception ex)
                        {
                            Logger.Instance.Debug(this.mcode, "Delete失敗", ex);
                        }
                    }
                }
            }
            return rtn;
        }
        #endregion
    }
}
