namespace Obtato.MessageCenter.Client.Log
{
    internal class Logger : ConfiguredLogger
    {
    }
}
