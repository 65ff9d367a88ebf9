namespace Obtato.CommonApp.CCProxy.Communication.Util
{
    public interface IPublicURLManager
    {
    }
}
