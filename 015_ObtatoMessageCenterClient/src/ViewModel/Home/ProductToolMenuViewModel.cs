namespace Obtato.MessageCenter.Client.ViewModel.Home
{
    public class ProductToolMenuViewModel : ViewModelBase
    {
    }
}
