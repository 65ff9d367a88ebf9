// Stand-in for the maker's drive client (CCProxy DTYD): ファイルを開く. The drive file (DriveFolder)
// is copied into the drive cache at the same place under it, its root and folder are entered in
// YDStruct.xml, the application set for its extension (OpenExeSettings) is started on the copy and
// the opened file is entered in YDInfo.xml for the upload. The result is the file's entry in the
// drive list.
namespace Obtato.CommonApp.CCProxy.Communication.DTYD
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using Obtato.CommonApp.CCProxy.Communication.Communicate;
    using Obtato.CommonApp.CCProxy.Communication.DataDef.Exceptions;
    using Obtato.CommonApp.CCProxy.Communication.DTYD.Utility;

    public class ObtatoDriveOpen : ObtatoDriveCommandBase
    {
        private readonly long rootId;

        private readonly long fileId;

        public ObtatoDriveOpen(IntPtr hwnd, string accessToken, long rootId, long fileId)
        {
            this.rootId = rootId;
            this.fileId = fileId;
        }

        public override void Execute()
        {
            var source = DriveFolder.Find(this.rootId, this.fileId);
            var settings = new OpenExeSettings();
            if (!settings.Initialize())
            {
                throw new YDRenkeiException(73012, "拡張子に対応するアプリケーションがありません。");
            }

            var exe = settings.IsTarget(Path.GetExtension(source), null);
            if (exe == null)
            {
                throw new YDRenkeiException(73011, "開くことのできない拡張子です。");
            }

            var relativeFolder = Path.GetDirectoryName(DriveFolder.RelativePath(DriveFolder.Drive(), source));
            var cacheFolder = Path.Combine(YDUtils.GetYDFolderPath(), relativeFolder);
            var cache = Path.Combine(cacheFolder, Path.GetFileName(source));
            long folderId = DriveFolder.IdOf(relativeFolder);
            Directory.CreateDirectory(cacheFolder);
            File.Copy(source, cache, true);
            using (var ydStruct = new YDStruct())
            {
                ydStruct.Begin(null);
                ydStruct.ReadFile();
                var root = ydStruct.Entries.FirstOrDefault(r => r.Name == this.rootId.ToString());
                if (root == null)
                {
                    root = new YDStruct.RootInfo { Name = this.rootId.ToString() };
                    ydStruct.Entries.Add(root);
                }

                if (!root.Folders.Any(f => f.ID == folderId))
                {
                    root.Folders.Add(new YDStruct.FolderInfo { ID = folderId, Name = Path.GetFileName(cacheFolder) });
                }

                ydStruct.Commit();
            }

            try
            {
                using (Process.Start(exe, "\"" + cache + "\""))
                {
                }
            }
            catch (Exception ex)
            {
                throw new YDRenkeiException(73021, ex);
            }

            using (var info = new YDInfo())
            {
                info.Begin(null);
                info.ReadFile();
                info.OpenFiles.RemoveAll(f => f.OpenedFilePath == cache);
                info.OpenFiles.Add(new YDInfo.OpenFileInfo
                {
                    RecordID = info.OpenFiles.Select(f => f.RecordID).DefaultIfEmpty().Max() + 1,
                    OpenedFileID = this.fileId,
                    OpenedFileName = Path.GetFileName(cache),
                    OpenedFilePath = cache,
                    CacheFolderID = folderId,
                    CacheFolder = cacheFolder,
                    UserInfo = AppModel.Singleton.LoginInfo.UserId,
                    ProcessName = Path.GetFileNameWithoutExtension(exe),
                    OpenApp = 1,
                });
                info.Commit();
            }

            this.ResultData = DriveFolder.ListOf(this.rootId, source);
        }
    }
}
