/*
 * Has the same members as UniIDAuthInfoOld but a different contract name. DataContractSerializer
 * checks the root element name, so data written as one type cannot be read as the other.
 */
namespace Obtato.CommonApp.CCProxy.Communication.DataDef
{
    using System.Runtime.Serialization;

    /// <summary>
    /// 共有メモリで他のプロセスへ渡す認証結果
    /// </summary>
    [DataContract]
    public class UniIDAuthInfo
    {
        [DataMember]
        public string AccessToken { get; set; }

        [DataMember]
        public StatusType Status { get; set; }

        [DataMember]
        public string ErrorInfo { get; set; }

        [DataMember]
        public bool IsUserInfoType2 { get; set; }
    }
}
