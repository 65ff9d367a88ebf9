/*
 * Upload request: StreamInfo gives each file's size and name, so the receiver can cut the single
 * joined stream back into files by size.
 */
namespace Obtato.Drive.OLRenkei.Interface.DTO
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>
    /// ファイルを送る要求のパラメータ
    /// </summary>
    [DataContract]
    public class RequestStream : RequestBase
    {
        [DataMember]
        public List<StreamInfo> StreamInfo { get; set; }
    }
}
