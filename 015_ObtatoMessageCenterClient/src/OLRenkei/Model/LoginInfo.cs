using System;
using Obtato.Drive.OLRenkei.Interface.DTO;
using System.Runtime.Serialization;

namespace Obtato.MessageCenter.Client.OLRenkei.Model
{
    /// <summary>
    /// ログイン情報
    /// </summary>
    public class LoginInfo
    {
        /// <summary>
        /// アクセストークン
        /// </summary>
        [DataMember(Name = "access_token")]
        public string AccessToken { get; set; }

        /// <summary>
        /// ログインユーザID
        /// </summary>
        public string UserId { get; set; }

        /// <summary>
        /// ObtatoID
        /// </summary>
        public string ObtatoId { get; set; }

        /// <summary>
        /// ログインユーザID(暗号化されたもの)
        /// </summary>
        public string EncodeUserId { get { return Common.EncodeString(this.UserId); } }

        /// <summary>
        /// 有効期限
        /// </summary>
        public DateTime ExpireDateTime { get; set; }

        /// <summary>
        /// ユーザ情報(量稲蔵)
        /// </summary>
        public UserInfo UserInfo { get; set; }
    }
}
