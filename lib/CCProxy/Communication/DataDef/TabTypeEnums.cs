/*
 * Values run from 0 to 3 in declaration order, with MyProduct first.
 */
namespace Obtato.CommonApp.CCProxy.Communication.DataDef
{
    /// <summary>
    /// タブの種類
    /// </summary>
    public enum TabTypeEnums
    {
        MyProduct,
        Data,
        Cloud,
        Online,
    }
}
