/*
 * One month of an audit period; Index is a byte, the same type as RequestBase.MonthIndex, and is
 * held separately from the int Month.
 */
namespace Obtato.Drive.OLRenkei.Interface.DTO
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>
    /// 監査期間の月
    /// </summary>
    [DataContract]
    public class OlResponseMonth
    {
        [DataMember]
        public byte Index { get; set; }

        [DataMember]
        public int Month { get; set; }

        [DataMember]
        public bool IsAudit { get; set; }
    }
}
