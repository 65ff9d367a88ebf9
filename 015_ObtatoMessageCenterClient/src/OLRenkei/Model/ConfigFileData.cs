/*
 * Data contracts defining the layout of the exclusion file that ConfigFileInfo reads and writes. A
 * Root element holds a Data list of ConfigFileData records. Each record ties a service contract ID
 * and a file path to an ExclusiveInfo, plus an optional ImportInfo and an optional UploadRequest.
 * Namespace = "" keeps the elements unqualified, and the Order values fix the order in which
 * elements are written. EmitDefaultValue = false on ImportInfo, UploadRequest and NoticeDateTime
 * leaves a null value out of the XML entirely, which is how clearing an import or upload request
 * takes effect on disk. Data is IsRequired, so a file without it fails to load and ConfigFileInfo
 * falls back to an empty list.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Obtato.MessageCenter.Client.OLRenkei.Model
{
    #region 実装用


    /// <summary>
    /// 委譲に対しての排他情報
    /// </summary>
    [DataContract(Namespace = "")]
    public class ExclusiveInfo
    {
        /// <summary>
        /// 排他キー/サービス契約ID
        /// </summary>
        [DataMember(Name = "Exclusivekey", Order = 0)]
        public string Exclusivekey { get; set; }

        /// <summary>
        /// 排他生成日時
        /// </summary>
        [DataMember(Name = "GenerationDateTime", Order = 1)]
        public System.DateTime GenerationDateTime { get; set; }
    }

    /// <summary>
    /// 量稲蔵から取り込んだ時の情報
    /// </summary>
    /// <remarks>
    /// 取込処理日時をレポート結果取得要求日時から(接続開始_終了ともに)取込処理開始日時に修正
    /// 取込進捗状態及び取込エラーコードをファイル状態管理フォルダで持つ情報に変更
    /// </remarks>
    [DataContract(Namespace = "")]
    public class ImportInfo
    {
        /// <summary>
        /// 取込処理要求日時
        /// </summary>
        [DataMember(Name = "RequestDateTime", Order = 0)]
        public System.DateTime RequestDateTime { get; set; }

        /// <summary>
        /// 取込結果受取日時
        /// </summary>
        [DataMember(Name = "NoticeDateTime", EmitDefaultValue = false, Order = 1)]
        public System.Nullable<System.DateTime> NoticeDateTime { get; set; }

        /// <summary>
        /// 取込状態
        /// </summary>
        [DataMember(Name = "ProcessingState", Order = 2)]
        public int ProcessingState { get; set; }
    }

    /// <summary>
    /// 量稲蔵に提出した情報
    /// </summary>
    /// <remarks>
    /// 提出状態及び提出エラーコードをファイル状態管理フォルダで持つ情報に変更
    /// 提出エラー回数を提出リトライ回数に変更
    /// </remarks>
    [DataContract(Namespace = "")]
    public class UploadRequest
    {
        /// <summary>
        /// 提出要求日時
        /// </summary>
        [DataMember(Name = "RequestDateTime", Order = 0)]
        public System.DateTime RequestDateTime { get; set; }

        /// <summary>
        /// 提出データ種別
        /// </summary>
        [DataMember(Name = "RequestKind", Order = 1)]
        public int RequestKind { get; set; }

        /// <summary>
        /// 正面データ提出ファイルのフルパス
        /// </summary>
        [DataMember(Name = "FilePath", Order = 2)]
        public string FilePath { get; set; }

        /// <summary>
        /// 保存時間メモ
        /// </summary>
        [DataMember(Name = "FileLabel", Order = 3)]
        public string FileLabel { get; set; }

        /// <summary>
        /// 控インポートファイル提出ファイルのフルパス
        /// </summary>
        [DataMember(Name = "FilePathAchirve", Order = 4)]
        public string FilePathAchirve { get; set; }

        /// <summary>
        /// 控インポートファイル保存時間メモ
        /// </summary>
        [DataMember(Name = "FileLabelAchirve", Order = 5)]
        public string FileLabelAchirve { get; set; }

        /// <summary>
        /// 差分インポートファイル提出ファイルのフルパス
        /// </summary>
        [DataMember(Name = "FilePathDifference", Order = 6)]
        public string FilePathDifference { get; set; }

        /// <summary>
        /// 提出状態
        /// </summary>
        [DataMember(Name = "ProcessingState", Order = 7)]
        public int ProcessingState { get; set; }

        /// <summary>
        /// 提出状態日時
        /// </summary>
        [DataMember(Name = "ProcessingDateTime", Order = 8, IsRequired = false)]
        public System.Nullable<System.DateTime> ProcessingDateTime { get; set; }

        /// <summary>
        /// 提出リトライ回数
        /// </summary>
        [DataMember(Name = "RetryCount", Order = 9, IsRequired = false)]
        public int RetryCount { get; set; }

        /// <summary>
        /// 提出エラー内容
        /// </summary>
        [DataMember(Name = "ErrorContent", Order = 10)]
        public string ErrorContent { get; set; }

        /// <summary>
        /// 作成時バージョン
        /// </summary>
        [DataMember(Name = "CreateVersion", IsRequired = false, Order = 11)]
        public string CreateVersion { get; set; }
    }

    /// <summary>
    /// 情報
    /// </summary>
    [DataContract(Namespace = "")]
    [KnownType(typeof(ExclusiveInfo))]
    [KnownType(typeof(ImportInfo))]
    [KnownType(typeof(UploadRequest))]
    public class ConfigFileData
    {
        /// <summary>
        /// New records always start with an empty ExclusiveInfo, so lookups that read
        /// ExclusiveInfo.Exclusivekey find an object on in-memory records; the key and generation
        /// time still have to be set by the caller.
        /// </summary>
        public ConfigFileData()
        {
            this.ExclusiveInfo = new ExclusiveInfo();
        }

        /// <summary>
        /// サービス契約ID
        /// </summary>
        [DataMember(Order = 0, Name = "ServiceContractId")]
        public string ServiceContractId { get; set; }

        /// <summary>
        /// 排他情報
        /// </summary>
        [DataMember(Order = 1, Name = "ExclusiveInfo")]
        public ExclusiveInfo ExclusiveInfo { get; set; }

        /// <summary>
        /// 委譲_ファイルのフルパス
        /// </summary>
        [DataMember(Order = 2, Name = "FilePath")]
        public string FilePath { get; set; }

        /// <summary>
        /// 取込情報
        /// </summary>
        [DataMember(Order = 3, Name = "ImportInfo", EmitDefaultValue = false)]
        public ImportInfo ImportInfo { get; set; }

        /// <summary>
        /// 提出情報
        /// </summary>
        [DataMember(Order = 4, Name = "UploadRequest", EmitDefaultValue = false)]
        public UploadRequest UploadRequest { get; set; }

    }

    /// <summary>
    /// 通知済み情報ファイル形式
    /// </summary>
    [DataContract(Namespace = "", Name = "Root")]
    [KnownType(typeof(List<ConfigFileData>))]
    public class ConfigFileRoot
    {
        public ConfigFileRoot()
        {
            // Starts with an empty list, so a new root can be filled or serialized at once, as
            // ConfigFileInfo does for a missing or unparsable file.
            this.ConfigFileData = new List<ConfigFileData>();
        }

        /// <summary>
        /// データ
        /// </summary>
        [DataMember(Order = 0, Name = "Data", IsRequired = true)]
        public List<ConfigFileData> ConfigFileData { get; set; }
    }
    #endregion
}
