namespace Obtato.MessageCenter.Client.ProductInfoHelper
{
    public interface IProductInfoHepler : System.IDisposable
    {
    }
}
