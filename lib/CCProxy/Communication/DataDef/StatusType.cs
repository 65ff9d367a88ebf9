namespace Obtato.CommonApp.CCProxy.Communication.DataDef
{
    public enum StatusType
    {
    }
}
