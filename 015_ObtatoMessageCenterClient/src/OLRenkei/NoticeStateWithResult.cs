/*
 * Stamps a notice time and processing state on one import entry in a user's config file. It then
 * reports Error or Success from the user's state file, and in some cases it deletes that file
 * afterwards.
 */
using System;
using Obtato.MessageCenter.Client.OLRenkei.Model;

namespace Obtato.MessageCenter.Client.OLRenkei
{
    public class NoticeStateWithResult
    {
        public string Exclusivekey { get; set; }
        public int ProcessingState { get; set; }

        public Open2NotifyResult Execute()
        {
            // The key taken from Exclusivekey serves as the service contract id, and that id is
            // then used to locate the user folder.
            string serviceContractId = Common.GetContentsKey(Exclusivekey);
            string userFolder = null;
            try
            {
                userFolder = Common.SerchEncodeUserId(serviceContractId);
                using (var configFile = new ConfigFileInfo(userFolder))
                {
                    // The calls run in this order: Begin, update, Commit, End. An exception before
                    // Commit skips the commit, and the using block still disposes the file.
                    configFile.Begin();

                    ImportInfo info = configFile.GetImportInfo(serviceContractId);
                    info.NoticeDateTime = Common.GetCurrentDateTimeOfJapan();
                    info.ProcessingState = this.ProcessingState;
                    configFile.UpdateImportInfo(serviceContractId, info);

                    configFile.Commit();

                    configFile.End();
                }
                var stateInfo = new OLRenkeiStateInfo(userFolder);
                if (stateInfo.IsMyportalStateError())
                {
                    return new Open2NotifyResult { ResultType = ResultType.Error};
                }
                else
                {
                    return new Open2NotifyResult { ResultType = ResultType.Success};
                }
            }
            catch(Exception e)
            {
                // Any exception becomes an Error result carrying its message, so callers always
                // get a result instead of an exception.
                return new Open2NotifyResult { ResultType = ResultType.Error,  ResultMessage= e.Message};
            }
            finally
            {
                // This runs on every path. If the folder was found and the state is
                // WaitingToProcess or later, the state file is deleted, and any failure in doing
                // so is swallowed.
                if (!String.IsNullOrEmpty(userFolder))
                {
                    if (ProcessingState >= Obtato.Drive.OLRenkei.Interface.ProcessingState.WaitingToProcess)
                    {
                        try
                        {
                            OLRenkeiStateInfo.DeleteFile(userFolder);
                        }
                        catch(Exception)
                        {
                            //ログ出さない
                        }

                    }
                }
            }
        }
    }
}
