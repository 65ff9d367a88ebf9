namespace Obtato.MessageCenter.Client.ViewModel.OpenData.DownloadDialog
{
    public class DialogDownloadWindowViewModel : ViewModelBase
    {
    }
}
