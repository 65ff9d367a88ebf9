namespace Obtato.CommonApp.CCProxy.Communication.Communicate.SharedMemory
{
    public interface IMMFManager
    {
    }
}
