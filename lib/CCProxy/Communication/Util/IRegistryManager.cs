namespace Obtato.CommonApp.CCProxy.Communication.Util
{
    public interface IRegistryManager
    {
    }
}
