namespace Obtato.OperationLog.Json
{
    interface IJsonItem
    {
    }
}
