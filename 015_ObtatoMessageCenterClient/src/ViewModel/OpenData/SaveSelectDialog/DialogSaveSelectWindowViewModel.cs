namespace Obtato.MessageCenter.Client.ViewModel.OpenData.SaveSelectDialog
{
    public class DialogSaveSelectWindowViewModel : ViewModelBase
    {
    }
}
