/*
 * Data contract carrying one user ID. It is empty on construction but null when deserialized from
 * data that lacks it, because DataContractSerializer skips initializers.
 */
namespace Obtato.CommonApp.CCProxy.Communication.DataDef
{
    using System.Runtime.Serialization;

    /// <summary>
    /// 共有メモリで渡すログインユーザーのID
    /// </summary>
    [DataContract]
    public class UserIDInfo
    {
        [DataMember]
        public string UserId { get; set; } = string.Empty;
    }
}
