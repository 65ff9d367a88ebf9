namespace Obtato.Drive.OLRenkei.Interface.DTO
{
    public class ResponseStream
    {
    }
}
