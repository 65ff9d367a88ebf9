namespace Obtato.CommonApp.CCProxy.Communication.Communicate.WebHttp
{
    public static class WebProxyUtility
    {
    }
}
