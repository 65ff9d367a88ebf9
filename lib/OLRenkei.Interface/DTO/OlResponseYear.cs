/*
 * One year of the audit period and its months; the year serializes under the member name
 * FisicalYear, so both ends must use that name.
 */
namespace Obtato.Drive.OLRenkei.Interface.DTO
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>
    /// 監査期間の年度
    /// </summary>
    [DataContract]
    public class OlResponseYear
    {
        [DataMember]
        public int FisicalYear { get; set; }

        [DataMember]
        public List<OlResponseMonth> Months { get; set; }
    }
}
