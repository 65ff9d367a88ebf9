/*
 * State of one shared file as exchanged with the OL service: its identity and location, two raw
 * byte state codes, and two parallel groups of user fields. One group describes whoever holds the
 * exclusive edit and the other whoever last committed, each with IDs, business group, names, kana
 * and nickname. ResponseBase carries one of these, and OLYDDataList carries a list per business
 * group.
 */
namespace Obtato.Drive.OLRenkei.Interface.DTO
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>
    /// 共有データ（ファイル）の状態
    /// </summary>
    [DataContract]
    public class OLYDData
    {
        [DataMember]
        public string FileId { get; set; }

        [DataMember]
        public string FileName { get; set; }

        [DataMember]
        public string Location { get; set; }

        /// <summary>
        /// Kept as a raw byte, so deserialization accepts any value from 0 to 255 without checking
        /// it against a set of known codes.
        /// </summary>
        [DataMember]
        public byte CommonState { get; set; }

        /// <summary>
        /// A byte of the same type as the ProcessingState constants, for example 2 for Processing
        /// or 3 for ProcessingFailure; unknown values still deserialize without error.
        /// </summary>
        [DataMember]
        public byte ProcessingState { get; set; }

        /// <summary>
        /// Nullable, so it can be left unset when there is no exclusive holder; the ExclusiveUser
        /// fields below describe that same holder.
        /// </summary>
        [DataMember]
        public DateTime? ExclusiveDateTime { get; set; }

        [DataMember]
        public string ExclusiveUserId { get; set; }

        [DataMember]
        public string ExclusiveUserObtatoId { get; set; }

        [DataMember]
        public string ExclusiveUserBnsGrpId { get; set; }

        [DataMember]
        public string ExclusiveUserBnsGrpName { get; set; }

        [DataMember]
        public string ExclusiveUserBnsGrpNameKana { get; set; }

        [DataMember]
        public string ExclusiveUserLastName { get; set; }

        [DataMember]
        public string ExclusiveUserFirstName { get; set; }

        [DataMember]
        public string ExclusiveUserLastNameKana { get; set; }

        [DataMember]
        public string ExclusiveUserFirstNameKana { get; set; }

        [DataMember]
        public string ExclusiveUserNickname { get; set; }

        /// <summary>
        /// Nullable like ExclusiveDateTime; the CommitUser fields below mirror the ten
        /// ExclusiveUser fields one for one, for the committing user instead.
        /// </summary>
        [DataMember]
        public DateTime? CommitDateTime { get; set; }

        [DataMember]
        public string CommitUserId { get; set; }

        [DataMember]
        public string CommitUserObtatoId { get; set; }

        [DataMember]
        public string CommitUserBnsGrpId { get; set; }

        [DataMember]
        public string CommitUserBnsGrpName { get; set; }

        [DataMember]
        public string CommitUserBnsGrpNameKana { get; set; }

        [DataMember]
        public string CommitUserLastName { get; set; }

        [DataMember]
        public string CommitUserFirstName { get; set; }

        [DataMember]
        public string CommitUserLastNameKana { get; set; }

        [DataMember]
        public string CommitUserFirstNameKana { get; set; }

        [DataMember]
        public string CommitUserNickname { get; set; }
    }
}
