/*
 * Fetches the user's data list from the server, makes the local config file match it, and reports
 * the list to the listener. Main gets login info and requests the list. CheckExclusionRelease then
 * drops local entries whose lock has changed or whose item has disappeared. Main raises the update
 * event and records in the shared state file whether the user has any items. Errors reach the
 * common error handler, and unexpected ones are wrapped with code 83900. Both constructors pass no
 * view model to the base; the second also passes a dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;
using Obtato.Drive.OLRenkei.Interface.DotNet35;
using Obtato.Drive.OLRenkei.Interface.DTO;
using Obtato.MessageCenter.Client.Files;
using Obtato.MessageCenter.Client.OLRenkei.Model;

namespace Obtato.MessageCenter.Client.OLRenkei
{
    public class GetList : OLRenkeiFunc
    {    
        /// <summary>
        /// Set in Main and read again in UpdateShareDataStateFile, so that method depends on Main
        /// having filled it first.
        /// </summary>
        private LoginInfo loginInfo = null;
        /// <summary>
        /// Holds the response's collection, and its Count is the value UpdateShareDataStateFile
        /// reports.
        /// </summary>
        protected List<OLYDDataList> OlydDataList;
        public string DtVersion { get; private set; }
        protected override int FuncCode
        {
            get { return 100; }
        }

        /// <summary>
        /// データ一覧表示を行う
        /// スレッドをこのインスタンスで実行
        /// </summary>
        /// <param name="dtVersion"></param>
        /// <param name="end"></param>
        /// <param name="ctrlProgress"></param>
        public GetList(string dtVersion, EventHandler<BgUpdateEventArgs> end, DelegateCtrlProgress ctrlProgress)
                       : base(null, true, end, ctrlProgress)
        {
            DtVersion = dtVersion;
            ShowProgressStatus = OLRenkeiFunc.ShowProgress.Show;
        }

        /// <summary>
        /// データ一覧表示を行う
        /// スレッドをこのインスタンスで実行
        /// </summary>
        /// <param name="dtVersion"></param>
        /// <param name="end"></param>
        /// <param name="ctrlProgress"></param>
        public GetList(string dtVersion, EventHandler<BgUpdateEventArgs> end, DelegateCtrlProgress ctrlProgress, Dispatcher dispa)
                       : base(null, true, end, ctrlProgress, dispa)
        {
            DtVersion = dtVersion;
            ShowProgressStatus = OLRenkeiFunc.ShowProgress.Show;
        }

        /// <summary>
        /// データ一覧を取得し、一覧表示を行う (関数呼び出しではスレッドする前に基本1回走る）
        /// </summary>
        protected override void Main()
        {
            try
            {
                loginInfo = Common.GetLoginInfo();
                ResponseCollection<OLYDDataList> response = ObtatoDriveApi.GetDataList(FuncCode, DtVersion, loginInfo.AccessToken);
                OlydDataList = response.Collection;
               
                // Reconciliation runs before the listener is notified, so the local config already
                // matches the server list when the update event fires.
                CheckExclusionRelease(response, loginInfo.UserId);

                if (OlydDataList != null)
                {
                    OnUpdate(new BgUpdateEventArgs(OlydDataList));
                }
                UpdateShareDataStateFile(OlydDataList.Count);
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
        /// Each FileId in the response is collected. An existing entry is kept only when the server
        /// shows this user holding the lock, with a lock time no later than the entry's generation
        /// time. For example, a lock by this user at 10:00 with generation at 10:05 keeps the
        /// entry. A lock by another user, or one at 10:10, removes the entry's file, its archive
        /// and difference files, and the entry itself.
        /// </summary>
        private void CheckExclusionRelease(ResponseCollection<OLYDDataList> OLYDDatalist,string userId)
        {
            try
            {
                string userFolder = Common.EncodeString(userId);

                List<string> serviceConstractIdList = new List<string>();
                using (var configFile = new ConfigFileInfo(userFolder))
                {
                    configFile.Begin();

                    foreach (var olydDataList in OLYDDatalist.Collection)
                    {
                        foreach (var olydData in olydDataList.OLYDData)
                        {
                            ConfigFileData data = null;
                            serviceConstractIdList.Add(olydData.FileId);
                            data = configFile.GetData(olydData.FileId);
                            if (data != null)
                            {
                                if (olydData.ExclusiveUserId == userId && olydData.ExclusiveDateTime <= data.ExclusiveInfo.GenerationDateTime) continue;
                                FileFolderDelete(data.FilePath);
                                if (data.UploadRequest != null)
                                {
                                    FileFolderDelete(data.UploadRequest.FilePathAchirve);
                                    FileFolderDelete(data.UploadRequest.FilePathDifference);
                                }
                                configFile.DeleteData(olydData.FileId);
                            }
                        }
                    }
                    // Entries whose id never appeared in the response are deleted as well. The
                    // list comes from the static GetDataList and is walked by index from the end.
                    List<ConfigFileData> configFileList = ConfigFileInfo.GetDataList(userFolder);
                    for (int i = configFileList.Count-1; i >= 0; i--)
                    {
                        if (!serviceConstractIdList.Contains(configFileList[i].ServiceContractId))
                        {
                            configFile.DeleteData(configFileList[i].ServiceContractId);
                        }
                    }

                    //コンフィグファイルの削除
                    configFile.Commit();
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Deletes the file if it exists, then tries a non-recursive delete of its parent folder.
        /// That delete succeeds only if the folder is now empty, and every exception, including the
        /// one for a non-empty folder, is swallowed.
        /// </summary>
        private void FileFolderDelete(string fullPath)
        {
            try
            {
                if (System.IO.File.Exists(fullPath))
                {
                    System.IO.File.Delete(fullPath);
                }
                string dirName = System.IO.Path.GetDirectoryName(fullPath);
                if (System.IO.Directory.Exists(dirName))
                {
                    System.IO.Directory.Delete(dirName);
                }
            }
            catch (Exception)
            {
            }
        }

        //共通フォルダに保存されている共有データの状態ファイル更新
        private void UpdateShareDataStateFile(int itemNum)
        {
            // Passes only whether the count is non-zero, so the shared file keeps a has-items flag
            // rather than the count, and it is saved at once.
            ShareDataStateFile.Instance.UpdateUserInfo(loginInfo.UserId, itemNum != 0);
            ShareDataStateFile.Instance.Save();
        }
    }
}
