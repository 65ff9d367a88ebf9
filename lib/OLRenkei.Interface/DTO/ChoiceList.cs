/*
 * One selectable saved item, identified within its service contract by an int sequence number and
 * shown with its save time and file name; RequestBase has an int SequenceNo of the same name.
 */
namespace Obtato.Drive.OLRenkei.Interface.DTO
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>
    /// 一時保存・反映データの選択肢
    /// </summary>
    [DataContract]
    public class ChoiceList
    {
        [DataMember]
        public string ServiceContractId { get; set; }

        [DataMember]
        public int SequenceNo { get; set; }

        [DataMember]
        public DateTime SaveDateTime { get; set; }

        [DataMember]
        public string FileName { get; set; }
    }
}
