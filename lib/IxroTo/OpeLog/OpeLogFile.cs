namespace Obtato.IxroTo.OpeLog
{
    public static class OpeLogFile
    {
    }
}
