namespace Obtato.MessageCenter.Client.ProductInfoHelper
{
    public interface IProductListHelper
    {
    }
}
