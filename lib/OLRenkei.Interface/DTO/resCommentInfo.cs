/*
 * One comment in a reply, tied to its subject by the ServiceType and ServiceKey pair that
 * CommentInfoDto also sends. CommentId identifies the comment, and the author is given as group
 * name, user name and ObtatoId rather than as a UserInfo; CommentDateTime is non-nullable.
 */
namespace Obtato.Drive.OLRenkei.Interface.DTO
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>
    /// コメント
    /// </summary>
    [DataContract]
    public class resCommentInfo
    {
        [DataMember]
        public string ServiceType { get; set; }

        [DataMember]
        public string ServiceKey { get; set; }

        [DataMember]
        public Guid CommentId { get; set; }

        [DataMember]
        public DateTime CommentDateTime { get; set; }

        [DataMember]
        public string GroupName { get; set; }

        [DataMember]
        public string UserName { get; set; }

        [DataMember]
        public string ObtatoId { get; set; }

        [DataMember]
        public string CommentText { get; set; }
    }
}
