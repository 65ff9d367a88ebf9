/*
 * Body of a comment reply, holding comments and read-state entries as two separate lists;
 * ResponseInfo carries this as a string rather than as this type.
 */
namespace Obtato.Drive.OLRenkei.Interface.DTO
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>
    /// コメントの応答本体
    /// </summary>
    [DataContract]
    public class BodyInfo
    {
        [DataMember]
        public List<resCommentInfo> CommentInfo { get; set; }

        [DataMember]
        public List<resKidokuInfo> KidokuInfo { get; set; }
    }
}
