// Stand-in for the maker's drive client (CCProxy DTYD): ファイルを開く (needs the drive service).
namespace Obtato.CommonApp.CCProxy.Communication.DTYD
{
    using System;

    public class ObtatoDriveOpen : ObtatoDriveCommandBase
    {
        public ObtatoDriveOpen(IntPtr hwnd, string accessToken, long rootId, long fileId)
        {
        }

        public override void Execute()
        {
            throw ServerUnavailable();
        }
    }
}
