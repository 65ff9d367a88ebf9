// Stand-in for the maker's drive client (CCProxy DTYD): upload of the files opened from the drive
// cache once the application that opened them has ended. Each such file of the logged-in user (with
// the files saved beside it, YDInfo CreateFiles) is copied back to the same place in the drive
// (DriveFolder) when it changed, and leaves the cache and YDInfo.xml.
namespace Obtato.CommonApp.CCProxy.Communication.DTYD
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Windows.Threading;
    using Obtato.CommonApp.CCProxy.Communication.DTYD.Utility;

    public class ObtatoDriveUpload : ObtatoDriveCommandBase
    {
        private readonly string accessToken;

        public ObtatoDriveUpload(IntPtr parent, string accessToken, Dispatcher dispatcher)
        {
            this.Parent = parent;
            this.accessToken = accessToken;
        }

        public IntPtr Parent { get; set; }

        /// <summary>
        /// 前回の実行でファイルを反映したかどうか
        /// </summary>
        public bool IsUpdate { get; private set; }

        public override void Execute()
        {
            this.Execute(this.accessToken);
        }

        public void Execute(string accessToken)
        {
            this.IsUpdate = false;
            using (var info = new YDInfo())
            {
                info.Begin(null);
                info.ReadFile();
                var running = DTYDCommon.GetProcessList();
                var closed = info.OpenFiles.Where(f => f.OpenApp == 1 && f.IsLoginUserFile() && !running.Contains(f.ProcessName)
                    && !UploadIgnoreList.Instance.ContainsFileId(f.OpenedFileID)).ToList();
                if (closed.Count == 0)
                {
                    return;
                }

                var drive = DriveFolder.Drive();
                foreach (var file in closed)
                {
                    var created = info.CreateFiles.Where(c => c.OpenFileRecordID == file.RecordID).Select(c => c.CreatedFileName);
                    foreach (var path in created.Concat(new[] { file.OpenedFilePath }).Distinct().Where(File.Exists).ToList())
                    {
                        var target = Path.Combine(drive, DriveFolder.RelativePath(YDUtils.GetYDFolderPath(), path));
                        if (!File.Exists(target) || !File.ReadAllBytes(target).SequenceEqual(File.ReadAllBytes(path)))
                        {
                            File.Copy(path, target, true);
                            this.IsUpdate = true;
                        }

                        File.Delete(path);
                    }

                    info.CreateFiles.RemoveAll(c => c.OpenFileRecordID == file.RecordID);
                    info.OpenFiles.Remove(file);
                }

                info.Commit();
            }
        }
    }
}
