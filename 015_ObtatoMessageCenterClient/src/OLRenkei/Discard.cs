/*
 * Releases the server-side lock on one data item, then removes its local working folder and config
 * entry. Main sends the release request first, then cleans up locally under the user's config
 * folder, and raises the update event with the data the server returned. Failures go to the common
 * error handler, and unexpected exceptions are wrapped with code 83900.
 */
using System;
using System.Windows.Threading;
using Obtato.Drive.OLRenkei.Interface.DotNet35;
using Obtato.Drive.OLRenkei.Interface.DTO;
using Obtato.MessageCenter.Client.OLRenkei.Model;

namespace Obtato.MessageCenter.Client.OLRenkei
{
    public class Discard :OLRenkeiFunc
    {
        /// <summary>
        /// Set at the start of Main, so the release call and the local cleanup use the same access
        /// token and user id.
        /// </summary>
        private LoginInfo loginInfo = null;
        private string DtVersion { get; set; }
        private string ServiceContractId { get; set; }

        public string ProductId { get; set; }
        protected override int FuncCode
        {
            get { return 600; }
        }
        public System.Windows.Window OwnerWindow { get; set; }

        public Discard(string dtVersion, ObtatoDriveDataViewModel yddvm, EventHandler<BgUpdateEventArgs> lst, DelegateCtrlProgress ctrlProgress)
                       : base(yddvm, true, lst, ctrlProgress)
        {
            DtVersion = dtVersion;
            // The view model's data id is also the service contract id, which keys both the
            // release request and the config entry.
            ServiceContractId = YDDVM.DataId; //データＩＤを代入
            ShowProgressStatus = OLRenkeiFunc.ShowProgress.Show;
        }
        protected override void Main()
        {
            try
            {
                loginInfo = Common.GetLoginInfo();
                ResponseBase res = ObtatoDriveApi.ReleaseExclusion(FuncCode, DtVersion, loginInfo.AccessToken, ServiceContractId);
                // This runs only after the release call returns, so a release that throws leaves
                // local data untouched.
                DeleteConfigFileData(ServiceContractId, loginInfo.UserId);
                OnUpdate(new BgUpdateEventArgs(res.OLYDData));
            }
            catch (OLRenkeiClientException e)
            {
                Common.ErrorProcess(FuncCode, e);
            }
            catch (Exception e)
            {
                Common.ErrorProcess(FuncCode, new OLRenkeiClientException(83900, e));
            }
        }

        /// <summary>
        /// Works on the encoded user's config file between Begin and End, and End runs in finally
        /// on every path. If no entry exists for the id, it returns without committing. Otherwise
        /// it deletes the folder holding the entry's file, ignoring any failure there, and then
        /// deletes the entry and commits. Only the folder's top-level files get Normal attributes
        /// first, because a recursive Directory.Delete fails on read-only files.
        /// </summary>
        private void DeleteConfigFileData(string serviceContractId, string userId)
        {

            using (var configFile = new ConfigFileInfo(Common.EncodeString(userId)))
            {
                configFile.Begin();
                try
                {
                    ConfigFileData data = null;
                    data = configFile.GetData(serviceContractId);
                    if (data == null)
                    {
                        return;
                    }
                    try
                    {
                        //ファイルの削除
                        if (System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(data.FilePath)))
                        {
                            foreach (var f in System.IO.Directory.GetFiles(System.IO.Path.GetDirectoryName(data.FilePath)))
                            {
                                System.IO.File.SetAttributes(f, System.IO.FileAttributes.Normal);
                            }
                            System.IO.Directory.Delete(System.IO.Path.GetDirectoryName(data.FilePath), true);
                        }

                    }
                    catch (Exception)
                    {
                    }

                    //コンフィグファイルの削除
                    configFile.DeleteData(serviceContractId);
                    configFile.Commit();
                }
                catch (Exception)
                {
                    throw;
                }
                finally
                {
                    configFile.End();
                }
            }
        }
    }
}
