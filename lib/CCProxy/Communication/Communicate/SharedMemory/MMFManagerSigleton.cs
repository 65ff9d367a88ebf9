namespace Obtato.CommonApp.CCProxy.Communication.Communicate.SharedMemory
{
    public static class MMFManagerSigleton
    {
    }
}
