/*
 * Request parameters for the comment operations, with their own AccessToken and SessionId instead
 * of deriving from RequestBase. SessionId is a non-nullable Guid, so it is always serialized,
 * unlike the nullable one in RequestBase. The pair ServiceType and ServiceKey also appears in
 * resCommentInfo and resKidokuInfo. An unset LastAlreadyReadDatetime goes out as
 * DateTime.MinValue.
 */
namespace Obtato.Drive.OLRenkei.Interface.DTO
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>
    /// コメントの要求パラメータ
    /// </summary>
    [DataContract]
    public class CommentInfoDto
    {
        [DataMember]
        public string AccessToken { get; set; }

        [DataMember]
        public Guid SessionId { get; set; }

        [DataMember]
        public string GetMode { get; set; }

        [DataMember]
        public string ServiceType { get; set; }

        [DataMember]
        public string ServiceKey { get; set; }

        [DataMember]
        public string CommentText { get; set; }

        [DataMember]
        public DateTime LastAlreadyReadDatetime { get; set; }

        [DataMember]
        public string LaterLookFlg { get; set; }
    }
}
