/*
 * Reply that hands out files: StreamInfo describes each file in the stream, and ExclusiveKey
 * returns a key that RequestBase.ExclusiveKey can send back.
 */
namespace Obtato.Drive.OLRenkei.Interface.DTO
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>
    /// ファイルを返す応答（ファイルはストリームで続く）
    /// </summary>
    [DataContract]
    public class ResponseStream : ResponseBase
    {
        [DataMember]
        public List<StreamInfo> StreamInfo { get; set; }

        [DataMember]
        public string ExclusiveKey { get; set; }
    }
}
