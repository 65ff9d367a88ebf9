namespace Obtato.MessageCenter.Client.ViewModel.OpenData.AuditPeriodDialog
{
    public class DialogConfirmWindowViewModel : ViewModelBase
    {
    }
}
