namespace Obtato.MessageCenter.Client.ViewModel.OpenData.AuditPeriodDialog
{
    /// <summary>
    /// 初回の監査開始の確認ダイアログ（OK/キャンセルのみ）
    /// </summary>
    public class DialogConfirmWindowViewModel : ViewModelBase
    {
    }
}
