namespace Obtato.CommonApp.CCProxy.Communication.DataDef
{
    public class ProductCode
    {
    }
}
