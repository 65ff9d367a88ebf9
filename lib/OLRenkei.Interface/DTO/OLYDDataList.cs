/*
 * Groups the shared files of one business group. Kind is a raw byte, the type of the DataKind
 * constants 0 to 2, and is not checked on deserialization.
 */
namespace Obtato.Drive.OLRenkei.Interface.DTO
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>
    /// 事業グループごとの共有データ一覧
    /// </summary>
    [DataContract]
    public class OLYDDataList
    {
        [DataMember]
        public string BusinessGroupId { get; set; }

        [DataMember]
        public string BusinessGroupName { get; set; }

        [DataMember]
        public byte Kind { get; set; }

        [DataMember]
        public List<OLYDData> OLYDData { get; set; }
    }
}
