// Stand-in for the maker's drive client (CCProxy DTYD): upload of the changed files that were
// opened from the drive cache. With no such file nothing is uploaded; uploading itself needs the
// drive service.
namespace Obtato.CommonApp.CCProxy.Communication.DTYD
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Windows.Threading;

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
                info.End();
                if (info.OpenFiles.Any(f => !UploadIgnoreList.Instance.ContainsFileId(f.OpenedFileID) && File.Exists(f.OpenedFilePath)))
                {
                    throw ServerUnavailable();
                }
            }
        }
    }
}
