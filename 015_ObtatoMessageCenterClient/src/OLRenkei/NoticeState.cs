/*
 * Records a reported processing state for an item. It loads the item's import info from the owning
 * user's config file, stamps it with the current Japan time and the given state, writes it back
 * and commits. Execute returns 1 on success and 0 if any exception is thrown along the way.
 */
using System;
using Obtato.MessageCenter.Client.OLRenkei.Model;

namespace Obtato.MessageCenter.Client.OLRenkei
{
    public class NoticeState
    {
        public string Exclusivekey { get; set; }
        public int ProcessingState { get; set; }

        public int Execute()
        {
            string serviceContractId = Common.GetContentsKey(Exclusivekey);
            try
            {
                using (var configFile = new ConfigFileInfo(Common.SerchEncodeUserId(serviceContractId)))
                {
                    configFile.Begin();

                    ImportInfo info = configFile.GetImportInfo(serviceContractId);
                    info.NoticeDateTime = Common.GetCurrentDateTimeOfJapan();
                    info.ProcessingState = this.ProcessingState;
                    configFile.UpdateImportInfo(serviceContractId, info);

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
    }
}
