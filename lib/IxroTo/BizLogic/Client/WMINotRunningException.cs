/*
 * Thrown when the client information cannot be gathered because the machine's management service
 * is not running yet (as at logon); the caller may retry later.
 */
using System;

namespace Obtato.IxroTo.BizLogic.Client
{
    /// <summary>
    /// WMI サービスが利用できない場合の例外
    /// </summary>
    public class WMINotRunningException : Exception
    {
        public WMINotRunningException()
            : base("WMIサービスを利用できません。")
        {
        }
    }
}
