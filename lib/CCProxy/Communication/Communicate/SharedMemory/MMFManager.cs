namespace Obtato.CommonApp.CCProxy.Communication.Communicate.SharedMemory
{
    public class MMFManager : IMMFManager
    {
    }
}
