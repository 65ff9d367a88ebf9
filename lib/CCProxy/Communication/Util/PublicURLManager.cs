namespace Obtato.CommonApp.CCProxy.Communication.Util
{
    public class PublicURLManager : IPublicURLManager
    {
    }
}
