namespace Obtato.Drive.OLRenkei.Interface
{
    [System.ServiceModel.ServiceContract]
    public interface IOLRenkeiService
    {
    }
}
