namespace Obtato.MessageCenter.Client
{
    public class ProductLicenseInfo
    {
    }
}
