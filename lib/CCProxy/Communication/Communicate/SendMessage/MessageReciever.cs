namespace Obtato.CommonApp.CCProxy.Communication.Communicate.SendMessage
{
    public static class MessageReciever
    {
    }
}
