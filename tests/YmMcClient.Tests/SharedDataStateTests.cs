using System;
using System.IO;
using System.Reflection;
using Obtato.MessageCenter.Client;
using Obtato.MessageCenter.Client.OLRenkei.Model;
using Xunit;

namespace YmMcClient.Tests
{
    // The per-user state of the shared data (ExclusionInfo.xml): which data the user holds, under
    // which lock key, and the upload waiting for it. It outlives the program, so an upload queued
    // before a restart is found again.
    public class SharedDataStateTests : IDisposable
    {
        private readonly string user = "test-" + Guid.NewGuid().ToString("N");

        public void Dispose()
        {
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Obtato", "CC", user);
            if (Directory.Exists(folder)) Directory.Delete(folder, true);
        }

        [Fact]
        public void QueuedUploadIsFoundByContractIdOrLockKeyAfterSaving()
        {
            string lockKey = Guid.NewGuid().ToString();
            using (var info = new ConfigFileInfo(user))
            {
                info.Begin();
                var data = new ConfigFileData { ServiceContractId = "SC1" };
                data.ExclusiveInfo.Exclusivekey = lockKey;
                info.AddData(data);
                info.AddUploadRequest("SC1", new UploadRequest { FilePath = "a.kdo", RequestKind = 1 });
                var duplicate = Assert.Throws<OLRenkeiClientException>(() => info.AddData(new ConfigFileData { ServiceContractId = "SC1" }));
                Assert.Equal(83013, duplicate.ResultCode);
                info.Commit();
                info.End();
            }

            Assert.Equal("a.kdo", ConfigFileInfo.GetUploadRequest(user, "SC1").FilePath);
            Assert.Equal("SC1", ConfigFileInfo.GetData(user, lockKey).ServiceContractId);
            Assert.Equal(83013, Assert.Throws<OLRenkeiClientException>(() => ConfigFileInfo.GetImportInfo(user, "SC1")).ResultCode);
            Assert.Null(ConfigFileInfo.GetData(user, "SC2"));
        }

        // Choosing a row: the list (OpenDataViewModel, whose WPF types Mono cannot load) answers a
        // row's IsSelectedChanged by setting SelectedItem to null and back, which clears the row's
        // IsSelected and sets it again.
        [Fact]
        public void RowSelectedAgainByTheListIsReportedOnce()
        {
            var row = Row(user, new ObtatoDriveDataModel());
            int selected = 0, unselected = 0;
            row.IsSelectedChanged += (s, e) => { selected++; row.IsSelected = false; row.IsSelected = true; };
            row.IsUnselectedChanged += (s, e) => unselected++;

            row.IsSelected = true;
            row.IsSelected = false;

            Assert.Equal(1, selected);
            Assert.Equal(1, unselected);
            Assert.False(row.IsSelected);
        }

        // A row as the list makes it, without its constructor, which reads the list's comments (Mono
        // cannot load the list).
        internal static ObtatoDriveDataViewModel Row(string userId, ObtatoDriveDataModel model)
        {
            var row = (ObtatoDriveDataViewModel)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(ObtatoDriveDataViewModel));
            typeof(ObtatoDriveDataViewModel).GetField("userId", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(row, userId);
            typeof(ObtatoDriveDataViewModel).GetField("model", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(row, model);
            return row;
        }
    }
}
