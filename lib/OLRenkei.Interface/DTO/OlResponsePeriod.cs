/*
 * Root of the audit period tree: a list of years, each with its own months, reached as
 * Years[i].Months[j].
 */
namespace Obtato.Drive.OLRenkei.Interface.DTO
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>
    /// 監査期間
    /// </summary>
    [DataContract]
    public class OlResponsePeriod
    {
        [DataMember]
        public List<OlResponseYear> Years { get; set; }
    }
}
