/*
 * Sorts a contract end date into one of four statuses relative to a given day, comparing calendar
 * days only so times of day never change the result.
 */
using System;

namespace Obtato.IxroTo.BizLogic.Activation
{
    /// <summary>
    /// 契約期間の情報です。
    /// </summary>
    public class AgreementTermInfo
    {
        /// <summary>契約期間終了日が近いとみなす日数</summary>
        public const int LimitDays = 30;

        public AgreementTermInfo(DateTime? end, DateTime today)
        {
            End = end;
            // A null end gives None; otherwise a past end is Out, 0 to 30 days left is WithinLimit
            // (ending today counts as 0), and 31 or more is Within.
            if (!end.HasValue)
                Status = AgreementTermStatus.None;
            else if (today.Date > end.Value.Date)
                Status = AgreementTermStatus.Out;
            else if ((end.Value.Date - today.Date).TotalDays <= LimitDays)
                Status = AgreementTermStatus.WithinLimit;
            else
                Status = AgreementTermStatus.Within;
        }

        /// <summary>状態</summary>
        public AgreementTermStatus Status { get; private set; }

        /// <summary>契約期間終了日</summary>
        public DateTime? End { get; private set; }
    }
}
