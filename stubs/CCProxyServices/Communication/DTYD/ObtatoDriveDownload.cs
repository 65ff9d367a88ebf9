// Stand-in for the maker's drive client (CCProxy DTYD): ファイルのダウンロード (needs the drive service).
namespace Obtato.CommonApp.CCProxy.Communication.DTYD
{
    using System;

    public class ObtatoDriveDownload : ObtatoDriveCommandBase
    {
        public ObtatoDriveDownload(IntPtr hwnd, string accessToken, long rootId, long fileId, string fileName)
        {
        }

        public override void Execute()
        {
            throw ServerUnavailable();
        }
    }
}
