/*
 * Read state for one ServiceType and ServiceKey pair: the last read time and a string look-later
 * flag, the same form as in CommentInfoDto.
 */
namespace Obtato.Drive.OLRenkei.Interface.DTO
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>
    /// 既読情報
    /// </summary>
    [DataContract]
    public class resKidokuInfo
    {
        [DataMember]
        public string ServiceType { get; set; }

        [DataMember]
        public string ServiceKey { get; set; }

        [DataMember]
        public DateTime LastReadDateTime { get; set; }

        [DataMember]
        public string LaterLookFlg { get; set; }
    }
}
