// Stand-in for the maker's drive client (CCProxy DTYD): ファイルのダウンロード. The drive file
// (DriveFolder) is copied to the path the user chose.
namespace Obtato.CommonApp.CCProxy.Communication.DTYD
{
    using System;
    using System.IO;
    using Obtato.CommonApp.CCProxy.Communication.DataDef.Exceptions;

    public class ObtatoDriveDownload : ObtatoDriveCommandBase
    {
        private readonly long rootId;

        private readonly long fileId;

        private readonly string fileName;

        public ObtatoDriveDownload(IntPtr hwnd, string accessToken, long rootId, long fileId, string fileName)
        {
            this.rootId = rootId;
            this.fileId = fileId;
            this.fileName = fileName;
        }

        public override void Execute()
        {
            var source = DriveFolder.Find(this.rootId, this.fileId);
            try
            {
                File.Copy(source, this.fileName, true);
            }
            catch (IOException ex)
            {
                throw new YDRenkeiException(73031, ex);
            }
        }
    }
}
