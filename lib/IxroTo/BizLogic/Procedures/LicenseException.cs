/*
 * Exception for a failed exchange with the license server, carrying a maintenance code, a heading
 * text and whether to show contact details next to the usual message.
 */
using System;
using Obtato.IxroTo.Log;

namespace Obtato.IxroTo.BizLogic.Procedures
{
    /// <summary>
    /// ライセンス認証サーバーとのやり取りが失敗したときの例外です。
    /// </summary>
    public class LicenseException : Exception
    {
        /// <summary>
        /// Delegates with a null inner exception.
        /// </summary>
        public LicenseException(MaintenanceCode maintenanceCode, string frameMessage, string message, bool isShowContact)
            : this(maintenanceCode, frameMessage, message, isShowContact, null)
        {
        }

        public LicenseException(MaintenanceCode maintenanceCode, string frameMessage, string message, bool isShowContact, Exception inner)
            : base(message, inner)
        {
            // Message and inner go to the base Exception; the three extra values cannot change
            // after construction.
            MaintenanceCode = maintenanceCode;
            FrameMessage = frameMessage;
            IsShowContact = isShowContact;
        }

        /// <summary>メンテナンスコード</summary>
        public MaintenanceCode MaintenanceCode { get; private set; }

        /// <summary>画面の見出しに出すメッセージ</summary>
        public string FrameMessage { get; private set; }

        /// <summary>問い合わせ先を案内するかどうか</summary>
        public bool IsShowContact { get; private set; }
    }
}
