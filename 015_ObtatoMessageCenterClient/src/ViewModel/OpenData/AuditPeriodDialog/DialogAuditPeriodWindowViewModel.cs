namespace Obtato.MessageCenter.Client.ViewModel.OpenData.AuditPeriodDialog
{
    public class DialogAuditPeriodWindowViewModel : ViewModelBase
    {
    }
}
