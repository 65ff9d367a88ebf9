/*
 * Data contract wrapper whose only member is login information, the kind of value MessageReciever
 * restores.
 */
namespace Obtato.CommonApp.CCProxy.Communication.DataDef
{
    using System.Runtime.Serialization;

    /// <summary>
    /// 他のプロセスから WM_COPYDATA で渡されるログイン情報
    /// </summary>
    [DataContract]
    public class CrossProcessUserInfo
    {
        [DataMember]
        public LoginInfo Info { get; set; }
    }
}
