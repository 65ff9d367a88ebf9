/*
 * Queues an upload request of kind 0 that holds only the current file, with the archive and
 * difference fields left null. Execute resolves the service contract id from the exclusive key,
 * appends the request to the owning user's config file and commits. It returns 1 on success and 0
 * on any exception.
 */
using System;
using Obtato.MessageCenter.Client.OLRenkei.Model;

namespace Obtato.MessageCenter.Client.OLRenkei
{
    public class NoticeSave
    {
        public string Exclusivekey { get; set; }
        public string FilePath { get; set; }
        public string FileLabel { get; set; }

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
                    request.RequestKind = 0;
                    request.FilePath = FilePath;
                    request.FileLabel = FileLabelCheck(FileLabel);
                    request.FilePathAchirve = null;
                    request.FileLabelAchirve = null;
                    request.FilePathDifference = null;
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
        /// A null or empty label is replaced by one generated from the current Japan time. The
        /// invariant culture keeps the yyyy/MM/dd HH:mm:ss text the same whatever the machine's
        /// locale.
        /// </summary>
        private string FileLabelCheck(string CheckData)
        {
            if (CheckData == "" || CheckData == null)
            {
                CheckData = "一時保存データ：" + Common.GetCurrentDateTimeOfJapan().ToString("yyyy/MM/dd HH:mm:ss",System.Globalization.CultureInfo.InvariantCulture) + "に保存";
            }
            return CheckData;
        }
    }
}
