/*
 * Queues an upload request of kind 1 for the item named by an exclusive key. The request carries
 * the current file, an optional archive file and a difference file. Execute resolves the service
 * contract id from the key and opens the config file of the user found for that id. It appends the
 * request with processing state 0 and retry count 0, then commits, returning 1 on success and 0 on
 * any exception.
 */
using System;
using Obtato.MessageCenter.Client.OLRenkei.Model;

namespace Obtato.MessageCenter.Client.OLRenkei
{
    public class NoticeReflect
    {
        public string Exclusivekey { get; set; }
        public string FilePath { get; set; }
        public string FileLabel { get; set; }
        public string FilePathDifference { get; set; }
        public string FilePathAchirve { get; set; }
        public string FileLabelAchirve { get; set; }

        public int Execute()
        {
            string serviceContractId = Common.GetContentsKey(Exclusivekey);
            try
            {
                ConfigFileInfo configFile;
                using (configFile = new ConfigFileInfo(Common.SerchEncodeUserId(serviceContractId)))
                {
                    configFile.Begin();

                    UploadRequest request = new UploadRequest();
                    request.RequestDateTime = Common.GetCurrentDateTimeOfJapan();
                    request.RequestKind = 1;
                    request.FilePath = FilePath;
                    request.FileLabel = LabelChecker(FileLabel);
                    request.FilePathAchirve = NullChecker(FilePathAchirve);
                    // The archive path has already passed through NullChecker, so an empty path
                    // counts as absent and gets no default label.
                    request.FileLabelAchirve = AchirvePathChecker(request.FilePathAchirve,NullChecker(FileLabelAchirve));
                    request.FilePathDifference = FilePathDifference;
                    request.ProcessingState = 0;
                    request.ProcessingDateTime = null;
                    request.RetryCount = 0;
                    request.ErrorContent = null;
                    request.CreateVersion = Common.GetCurrentProccessVersion();


                    configFile.AddUploadRequest(serviceContractId, request);
                    configFile.Commit();
                    configFile.End();
                }
                return 1;
            }
            catch (Exception)
            {
                return 0;
            }
        }
        /// <summary>
        /// Turns an empty string into null and returns every other value, null included, unchanged.
        /// </summary>
        private string NullChecker(string CheckData)
        {
            if (CheckData == "")
            {
                CheckData = null;
            }
            return CheckData;
        }

        /// <summary>
        /// Builds a default label only when an archive path exists but no label was given. The
        /// label embeds the current Japan time as yyyy/MM/dd HH:mm:ss, using the invariant culture.
        /// </summary>
        private string AchirvePathChecker(string CheckPath, string CheckLabel)
        {
            if (CheckPath!=null && CheckLabel ==null)
            {
                CheckLabel = "過去データ：" + Common.GetCurrentDateTimeOfJapan().ToString("yyyy/MM/dd HH:mm:ss",System.Globalization.CultureInfo.InvariantCulture) + "に保存";
            }
            return CheckLabel;
        }

        /// <summary>
        /// A null or empty label becomes the fixed text for current data.
        /// </summary>
        private string LabelChecker(string CheckLabel)
        {
            if (CheckLabel == ""||CheckLabel ==null)
            {
                CheckLabel = "現在のデータ";
            }
            return CheckLabel;
        }
    }
}
