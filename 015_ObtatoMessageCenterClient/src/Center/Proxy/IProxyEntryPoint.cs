namespace Obtato.MessageCenter.Client.Center.Proxy
{
    public interface IProxyEntryPoint
    {
    }
}
