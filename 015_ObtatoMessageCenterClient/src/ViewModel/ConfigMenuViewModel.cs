namespace Obtato.MessageCenter.Client.ViewModel
{
    public class ConfigMenuViewModel : ViewModelBase
    {
    }
}
