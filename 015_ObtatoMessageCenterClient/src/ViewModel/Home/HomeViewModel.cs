namespace Obtato.MessageCenter.Client.ViewModel.Home
{
    public class HomeViewModel : ViewModelBase
    {
    }
}
