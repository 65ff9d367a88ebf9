// Stand-in for the maker's registration server: result of a refused registration check.
using System;
using Obtato.IxroTo.BizLogic.Registration;

namespace Obtato.YmWorkflow.Transaction
{
    /// <summary>
    /// 弥生製品登録番号の登録と契約状態確認の結果です。
    /// </summary>
    public class RegistAndCheckCompletedEventArgs : EventArgs
    {
        public RegistAndCheckCompletedEventArgs(Exception error, bool isTimeout, RegistResult registResult)
        {
            Error = error;
            IsTimeout = isTimeout;
            RegistResult = registResult;
        }

        public bool HasError
        {
            get { return Error != null; }
        }

        public Exception Error { get; private set; }

        public bool IsTimeout { get; private set; }

        public RegistResult RegistResult { get; private set; }
    }
}
