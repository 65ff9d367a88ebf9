/*
 * Logged-in user as exchanged with the OL service: a user ID, the ObtatoId that also appears in
 * comment and shared-file records, and the family and given names.
 */
namespace Obtato.Drive.OLRenkei.Interface.DTO
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>
    /// ログインユーザー
    /// </summary>
    [DataContract]
    public class UserInfo
    {
        [DataMember]
        public string UserId { get; set; }

        [DataMember]
        public string ObtatoId { get; set; }

        [DataMember]
        public string LastName { get; set; }

        [DataMember]
        public string FirstName { get; set; }
    }
}
