namespace Obtato.MessageCenter.Client
{
    public class DelegateCommand : System.Windows.Input.ICommand
    {
    }
}
