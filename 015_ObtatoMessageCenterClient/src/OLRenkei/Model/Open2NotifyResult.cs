using System.Runtime.Serialization;
namespace Obtato.MessageCenter.Client.OLRenkei.Model
{
    /// <summary>
    /// 量稲蔵の排他中通知戻り値データクラス
    /// </summary>
    [DataContract]
    public class Open2NotifyResult
    {
        /// <summary>
        /// 処理結果
        /// </summary>
        [DataMember]
        public ResultType ResultType { get; set; }

        /// <summary>
        /// 処理結果コード
        /// </summary>
        [DataMember]
        public string ResultCode { get; set; }

        /// <summary>
        /// 処理結果メッセージ
        /// </summary>
        [DataMember]
        public string ResultMessage { get; set; }
    }


}
