// Stand-in for the maker's drive client (CCProxy DTYD): logout from the drive, which forgets the
// files the user chose not to upload.
namespace Obtato.CommonApp.CCProxy.Communication.DTYD
{
    public class ObtatoDriveLogout : ObtatoDriveCommandBase
    {
        public override void Execute()
        {
            UploadIgnoreList.Instance.Clear();
        }
    }
}
