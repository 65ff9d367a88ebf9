namespace Obtato.MessageCenter.Client.Center
{
    public class CacheChangedEventArgs : System.EventArgs
    {
    }
}
