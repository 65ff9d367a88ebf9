namespace Obtato.MessageCenter.Client
{
    public class ObtatoDriveDataViewModel : ViewModelBase
    {
    }
}
