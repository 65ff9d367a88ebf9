/*
 * Data contract for a logged-in user: two identifiers plus nested token and user-info contracts,
 * all serialized together as one XML graph.
 */
namespace Obtato.CommonApp.CCProxy.Communication.DataDef
{
    using System.Runtime.Serialization;

    /// <summary>
    /// ログイン情報
    /// </summary>
    [DataContract]
    public class LoginInfo
    {
        [DataMember]
        public string UserId { get; set; }

        [DataMember]
        public string ObtatoId { get; set; }

        [DataMember]
        public TokenInfo TokenInfo { get; set; }

        [DataMember]
        public UInfoAR UserInfo { get; set; }
    }
}
