/*
 * List reply for any item type T; it adds its own nullable SessionId next to the inherited result
 * and shared-file fields.
 */
namespace Obtato.Drive.OLRenkei.Interface.DTO
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>
    /// 一覧の応答
    /// </summary>
    [DataContract]
    public class ResponseCollection<T> : ResponseBase
    {
        [DataMember]
        public List<T> Collection { get; set; }

        [DataMember]
        public Guid? SessionId { get; set; }
    }
}
