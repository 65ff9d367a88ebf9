namespace Obtato.MessageCenter.Client.Model
{
    public class UrlEventArgs : System.EventArgs
    {
    }
}
