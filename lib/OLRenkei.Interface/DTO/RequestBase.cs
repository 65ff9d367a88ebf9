/*
 * Shared request parameters for the OL operations: two version strings, token and session,
 * contract ID, exclusive key, and selectors for year, month index, sequence and settlement month
 * and day. SessionId is nullable and can be omitted, while the int and byte fields always go out,
 * as 0 when unset. ExclusiveKey has a counterpart in ResponseStream.
 */
namespace Obtato.Drive.OLRenkei.Interface.DTO
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>
    /// 要求パラメータ
    /// </summary>
    [DataContract]
    public class RequestBase
    {
        [DataMember]
        public string DtVersion { get; set; }

        [DataMember]
        public string MpVersion { get; set; }

        [DataMember]
        public string AccessToken { get; set; }

        [DataMember]
        public Guid? SessionId { get; set; }

        [DataMember]
        public string ServiceContractId { get; set; }

        [DataMember]
        public string ExclusiveKey { get; set; }

        [DataMember]
        public int FiscalYear { get; set; }

        [DataMember]
        public byte MonthIndex { get; set; }

        [DataMember]
        public int SequenceNo { get; set; }

        [DataMember]
        public int SettlementMonth { get; set; }

        [DataMember]
        public int SettlementDay { get; set; }
    }
}
