namespace Obtato.MessageCenter.Client.Model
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
