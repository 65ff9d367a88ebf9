// Stand-in for the maker's licence activation server: the refusal for too many activations.
using Obtato.IxroTo.BizLogic.Procedures;
using Obtato.IxroTo.Log;

namespace Obtato.YmWorkflow.Transaction
{
    /// <summary>
    /// 認証台数を超えたときの拒否です。
    /// </summary>
    public class LicenseCountOverException : LicenseException
    {
        public LicenseCountOverException(MaintenanceCode maintenanceCode, string frameMessage, string message)
            : base(maintenanceCode, frameMessage, message, true)
        {
        }
    }
}
