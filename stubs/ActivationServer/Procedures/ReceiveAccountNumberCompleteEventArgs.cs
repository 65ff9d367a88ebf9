// Stand-in for the maker's user-registration server: result of a refused account lookup.
using System;

namespace Obtato.IxroTo.BizLogic.Procedures
{
    /// <summary>
    /// お客様番号取得の結果です。
    /// </summary>
    public class ReceiveAccountNumberCompleteEventArgs : EventArgs
    {
        public ReceiveAccountNumberCompleteEventArgs(Exception error, long? accountNo)
        {
            Error = error;
            AccountNo = accountNo;
        }

        public bool HasError
        {
            get { return Error != null; }
        }

        public Exception Error { get; private set; }

        public long? AccountNo { get; private set; }
    }
}
