namespace Obtato.MessageCenter.Client.ViewModel.OpenData
{
    public class InstallWizardDialogViewModel : ViewModelBase
    {
    }
}
