namespace Obtato.CommonApp.CCProxy.Communication.DataDef.Exceptions
{
    public class YDRenkeiException : System.Exception
    {
    }
}
