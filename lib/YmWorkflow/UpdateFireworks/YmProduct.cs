/*
 * Data-contract record of account, product and module details handed to DLM when an upgrade
 * product is installed; YmProductSerializer writes it to a file.
 */
using System;
using System.Runtime.Serialization;

namespace Obtato.YmWorkflow.UpdateFireworks
{
    /// <summary>
    /// バージョンアップ製品のインストール時に DLM へ渡す製品情報です。
    /// </summary>
    [DataContract]
    public class YmProduct
    {
        [DataMember] public int AccountNo { get; set; }
        [DataMember] public string Password { get; set; }
        [DataMember] public int ProductID { get; set; }
        [DataMember] public string ProductRegistry { get; set; }
        [DataMember] public long ModuleID { get; set; }
        [DataMember] public int RequiredValue { get; set; }
        [DataMember] public int SourceValue { get; set; }
        [DataMember] public string Segment { get; set; }
        [DataMember] public string OUCompletedUrl { get; set; }
        [DataMember] public Version ProductVersion { get; set; }
        [DataMember] public string[] GatheringCategory { get; set; }
        [DataMember] public int Generation { get; set; }
        /// <summary>インストール完了時に DLM がシグナル状態にするイベントの名前</summary>
        [DataMember] public string OUWaitEventName { get; set; }
    }
}
