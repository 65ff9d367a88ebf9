/*
 * Comment reply whose HeaderInfo is typed but whose BodyInfo is a raw string, so the receiver has
 * to parse the body itself.
 */
namespace Obtato.Drive.OLRenkei.Interface.DTO
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>
    /// コメントの応答（本体は JSON）
    /// </summary>
    [DataContract]
    public class ResponseInfo
    {
        [DataMember]
        public HeaderInfo HeaderInfo { get; set; }

        [DataMember]
        public string BodyInfo { get; set; }
    }
}
