namespace Obtato.CommonApp.CCProxy.Communication.DataDef
{
    using System.Runtime.Serialization;

    /// <summary>
    /// 他プロセスから指定されたタブの選択（%TEMP% の XML で受け渡す）
    /// </summary>
    [DataContract]
    public class OutPorcessTabSelector
    {
        /// <summary>
        /// 製品ID
        /// </summary>
        [DataMember]
        public int? ProductID { get; set; }

        /// <summary>
        /// タブの種類
        /// </summary>
        [DataMember]
        public TabTypeEnums TabID { get; set; }
    }
}
