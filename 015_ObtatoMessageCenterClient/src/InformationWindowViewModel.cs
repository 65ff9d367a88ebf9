namespace Obtato.MessageCenter.Client
{
    public class InformationWindowViewModel : ViewModelBase
    {
    }
}
