namespace Obtato.CommonApp.CCProxy.Communication.ExternalExecute.Common
{
    public static class ShowWebHelpByUrl
    {
    }
}
