namespace Obtato.CommonApp.CCProxy.Communication.Util
{
    public class RegistryManager : IRegistryManager
    {
    }
}
