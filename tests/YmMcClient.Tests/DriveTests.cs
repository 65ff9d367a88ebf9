using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;
using Obtato.CommonApp.CCProxy.Communication.Communicate;
using Obtato.CommonApp.CCProxy.Communication.DataDef;
using Obtato.CommonApp.CCProxy.Communication.DTYD;
using Obtato.CommonApp.CCProxy.Communication.DTYD.Utility;
using Obtato.Drive.OLRenkei.Interface.Container;
using Obtato.Drive.OLRenkei.Interface.DotNet35;
using Obtato.Drive.OLRenkei.Interface.DTO;
using Obtato.Drive.OLRenkei.StandIn;
using Xunit;
using OLCommon = Obtato.MessageCenter.Client.OLRenkei.Common;

namespace YmMcClient.Tests
{
    // A drive file in the shared-data list, opened into the drive cache with the application set for
    // its extension and downloaded to a chosen path, on a drive folder the test makes.
    public class DriveTests : IDisposable
    {
        private const string OpenExeKey = @"Software\Obtato\CommonApp\YDOpenExe";
        private readonly string drive = Path.Combine(Path.GetTempPath(), "mc-drive-" + Guid.NewGuid().ToString("N"));

        public DriveTests()
        {
            Directory.CreateDirectory(Path.Combine(drive, "12", "Reports"));
            File.WriteAllText(Path.Combine(drive, "12", "Reports", "a.txt"), "drive file");
            // The drive folder is given through the Folder value under DriveFolder.SettingKey; the
            // Reports location and the 12 cache folder checked below match the tree made here.
            using (var key = Registry.CurrentUser.CreateSubKey(DriveFolder.SettingKey)) key.SetValue("Folder", drive);
            // Maps .txt to /bin/true, so opening the file starts a process that does nothing; the
            // open-file record is then expected to name the process true.
            using (var key = Registry.CurrentUser.CreateSubKey(OpenExeKey)) key.SetValue(".txt", "/bin/true");
            AppModel.Singleton.Login(new LoginInfo { UserId = "u1", TokenInfo = new TokenInfo { AccessToken = "t1" } });
        }

        public void Dispose()
        {
            AppModel.Singleton.Logout();
            Registry.CurrentUser.DeleteSubKeyTree(DriveFolder.SettingKey, false);
            Registry.CurrentUser.DeleteSubKeyTree(OpenExeKey, false);
            Directory.Delete(drive, true);
            // The cache folder 12 and YDInfo.xml and YDStruct.xml lie under the YD folder, outside
            // the temp drive, so each is deleted by name.
            Directory.Delete(Path.Combine(YDUtils.GetYDFolderPath(), "12"), true);
            File.Delete(Path.Combine(YDUtils.GetYDFolderPath(), "YDInfo.xml"));
            File.Delete(Path.Combine(YDUtils.GetYDFolderPath(), "YDStruct.xml"));
        }

        [Fact]
        public void ListedFileOpensFromTheCacheAndDownloads()
        {
            var reply = new OLRenkeiServiceStandIn().GetDataList(new MessageContainer());
            var group = Assert.Single(OLCommon.Deserialize<ResponseCollection<OLYDDataList>>(reply.Parameter).Collection);
            var file = Assert.Single(group.OLYDData);
            Assert.Equal(DataKind.ObtatoDriveCommon, group.Kind);
            Assert.Equal("Reports", file.Location);

            var open = new ObtatoDriveOpen(IntPtr.Zero, "t1", long.Parse(group.BusinessGroupId), long.Parse(file.FileId));
            open.Execute();

            string copy = Path.Combine(YDUtils.GetYDFolderPath(), "12", "Reports", "a.txt");
            Assert.Equal("drive file", File.ReadAllText(copy));
            Assert.Equal(file.FileId, ((IList<OLYDDataList>)open.ResultData)[0].OLYDData[0].FileId);
            using (var info = new YDInfo())
            {
                info.ReadFile();
                var opened = Assert.Single(info.OpenFiles);
                Assert.Equal(copy, opened.OpenedFilePath);
                Assert.Equal("true", opened.ProcessName);
                Assert.True(opened.IsLoginUserFile());
            }

            string saved = Path.Combine(drive, "saved.txt");
            // The download takes the literal group 12, the folder the constructor creates, and
            // writes to saved.txt inside the temp drive so Dispose removes it too.
            new ObtatoDriveDownload(IntPtr.Zero, "t1", 12, long.Parse(file.FileId), saved).Execute();
            Assert.Equal("drive file", File.ReadAllText(saved));
        }
    }
}
