using System;

namespace Obtato.MessageCenter.Client.OLRenkei.Model
{
    /// <summary>
    /// 量稲蔵Drive連携データクラス
    /// </summary>
    public class ObtatoDriveDataModel
    {
        /// <summary>
        /// ビジネスグループID
        /// </summary>
        public string BusinessGroupId { get; set; }

        /// <summary>
        /// ビジネスグループ名
        /// </summary>
        public string BusinessGroupName { get; set; }

        /// <summary>
        /// ファイル種別
        /// </summary>
        public byte Kind { get; set; }

        /// <summary>
        /// ファイルID
        /// </summary>
        public string FileId { get; set; }

        /// <summary>
        /// ファイル名
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// ファイルパス
        /// </summary>
        public string Location { get; set; }

        /// <summary>
        /// 共有状態
        /// </summary>
        public byte CommonState { get; set; }

        /// <summary>
        /// 排他中／更新中の処理区分
        /// </summary>
        public byte ProcessingState { get; set; }

        /// <summary>
        /// 排他開始日時
        /// </summary>
        public DateTime? ExclusiveDateTime { get; set; }

        /// <summary>
        /// 排他中ユーザID
        /// </summary>
        public string ExclusiveUserId { get; set; }

        /// <summary>
        /// 排他中ユーザYayoiID
        /// </summary>
        public string ExclusiveUserObtatoId { get; set; }

        /// <summary>
        /// 排他中ユーザのビジネスグループID
        /// </summary>
        public string ExclusiveUserBnsGrpId { get; set; }

        /// <summary>
        /// 排他中ユーザのビジネスグループ名
        /// </summary>
        public string ExclusiveUserBnsGrpName { get; set; }

        /// <summary>
        /// 排他中ユーザのビジネスグループ名フリガナ
        /// </summary>
        public string ExclusiveUserBnsGrpNameKana { get; set; }

        /// <summary>
        /// 排他中ユーザの姓
        /// </summary>
        public string ExclusiveUserLastName { get; set; }

        /// <summary>
        /// 排他中ユーザの名
        /// </summary>
        public string ExclusiveUserFirstName { get; set; }

        /// <summary>
        /// 排他中ユーザの姓フリガナ
        /// </summary>
        public string ExclusiveUserLastNameKana { get; set; }

        /// <summary>
        /// 排他中ユーザの名フリガナ
        /// </summary>
        public string ExclusiveUserFirstNameKana { get; set; }

        /// <summary>
        /// 排他中ユーザのニックネーム
        /// </summary>
        public string ExclusiveUserNickname { get; set; }

        /// <summary>
        /// 共有化日時
        /// </summary>
        public DateTime? CommitDateTime { get; set; }

        /// <summary>
        /// 共有化ユーザID
        /// </summary>
        public string CommitUserId { get; set; }

        /// <summary>
        /// 共有化ユーザYayoiID
        /// </summary>
        public string CommitUserObtatoId { get; set; }

        /// <summary>
        /// 共有化ユーザのビジネスグループID
        /// </summary>
        public string CommitUserBnsGrpId { get; set; }

        /// <summary>
        /// 共有化ユーザのビジネスグループ名
        /// </summary>
        public string CommitUserBnsGrpName { get; set; }

        /// <summary>
        /// 共有化ユーザのビジネスグループ名フリガナ
        /// </summary>
        public string CommitUserBnsGrpNameKana { get; set; }

        /// <summary>
        /// 共有化ユーザの姓
        /// </summary>
        public string CommitUserLastName { get; set; }

        /// <summary>
        /// 共有化ユーザの名
        /// </summary>
        public string CommitUserFirstName { get; set; }

        /// <summary>
        /// 共有化ユーザの姓フリガナ
        /// </summary>
        public string CommitUserLastNameKana { get; set; }

        /// <summary>
        /// 共有化ユーザの名フリガナ
        /// </summary>
        public string CommitUserFirstNameKana { get; set; }

        /// <summary>
        /// 共有化ユーザのニックネーム
        /// </summary>
        public string CommitUserNickname { get; set; }
    }
}
