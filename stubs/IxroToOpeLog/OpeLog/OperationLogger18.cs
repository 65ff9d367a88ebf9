// Stand-in for the version-18 operation logger of IxroTo.dll: the same record format as
// OperationLogger.
namespace Obtato.IxroTo.OpeLog
{
    public class OperationLogger18 : OperationLogger
    {
    }
}
