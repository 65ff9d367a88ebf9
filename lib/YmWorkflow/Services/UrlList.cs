using System.Runtime.Serialization;

namespace Obtato.YmWorkflow.Services
{
    /// <summary>
    /// サーバーから得る業務 URL の一覧です。
    /// </summary>
    [DataContract]
    public class UrlList
    {
        /// <summary>オンラインアップデート完了通知の URL</summary>
        [DataMember]
        public string COUIF04020 { get; set; }
    }
}
