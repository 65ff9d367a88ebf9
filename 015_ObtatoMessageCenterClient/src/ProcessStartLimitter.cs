namespace Obtato.MessageCenter.Client
{
    public class ProcessStartLimitter
    {
    }
}
