namespace Obtato.MessageCenter.Client.Center.Proxy
{
    public interface ICenterDownloader : System.IDisposable
    {
    }
}
