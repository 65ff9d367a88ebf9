namespace Obtato.MessageCenter.Client
{
    public class DelegateCommand<T> : System.Windows.Input.ICommand
    {
    }
}
