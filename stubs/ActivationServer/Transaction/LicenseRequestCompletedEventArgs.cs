// Stand-in for the maker's licence activation server: result of a refused online request.
using System;
using Obtato.IxroTo.BizLogic.Procedures;

namespace Obtato.YmWorkflow.Transaction
{
    /// <summary>
    /// オンライン認証・認証解除の結果です。
    /// </summary>
    public class LicenseRequestCompletedEventArgs : EventArgs
    {
        public LicenseRequestCompletedEventArgs(LicenseException error)
        {
            Error = error;
        }

        public bool HasError
        {
            get { return Error != null; }
        }

        public LicenseException Error { get; private set; }
    }
}
