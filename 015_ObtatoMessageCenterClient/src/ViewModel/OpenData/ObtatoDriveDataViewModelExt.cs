using Obtato.Drive.OLRenkei.Interface.DotNet35;

namespace Obtato.MessageCenter.Client.ViewModel.OpenData
{
    #region ObtatoDriveData 拡張クラス
    /// <summary>
    /// 会社提供データ 利用できるメソッド定義
    /// </summary>
    public static class ObtatoDriveDataViewModelExt
    {
        #region 業務種類分岐用

        /// <summary>
        /// 未連携状態か
        /// </summary>
        /// <param name="m"></param>
        /// <returns></returns>
        public static bool IsNotRelated(this ObtatoDriveDataViewModel m)
        {
            return m.DataState == ObtatoDriveDataState.NotRelated;
        }

        /// <summary>
        /// 連携済みか
        /// </summary>
        /// <param name="m"></param>
        /// <returns></returns>
        public static bool IsRelated(this ObtatoDriveDataViewModel m)
        {
            return m.DataState == ObtatoDriveDataState.Related;
        }

        /// <summary>
        /// 他クライアントが作成したダウンロード対象データか
        /// </summary>
        /// <param name="m"></param>
        /// <returns></returns>
        public static bool IsAuditByOther(this ObtatoDriveDataViewModel m)
        {
            return m.DataState == ObtatoDriveDataState.AuditByOther;
        }

        /// <summary>
        /// 他クライアントが更新したダウンロード対象データか
        /// </summary>
        /// <param name="m"></param>
        /// <returns></returns>
        public static bool IsEditedByOther(this ObtatoDriveDataViewModel m)
        {
            return m.DataState == ObtatoDriveDataState.EditedByOther;
        }

        /// <summary>
        /// 取引資料データで未連携か
        /// </summary>
        /// <param name="m"></param>
        /// <returns></returns>
        public static bool IsAudit(this ObtatoDriveDataViewModel m)
        {
            return m.DataState == ObtatoDriveDataState.Audit;
        }

        /// <summary>
        /// 取引資料データで他クライアントが作成したダウンロード対象データか
        /// </summary>
        /// <param name="m"></param>
        /// <returns></returns>
        public static bool IsAuditByOtherClient(this ObtatoDriveDataViewModel m)
        {
            return m.DataState == ObtatoDriveDataState.AuditByOtherClient;
        }

        /// <summary>
        /// 仕訳データで更新されたか
        /// </summary>
        /// <param name="m"></param>
        /// <returns></returns>
        public static bool IsEdited(this ObtatoDriveDataViewModel m)
        {
            return m.DataState == ObtatoDriveDataState.Edited;
        }

        /// <summary>
        /// 仕訳データで他クライアントが更新し、ダウンロード対象になっているデータか
        /// </summary>
        /// <param name="m"></param>
        /// <returns></returns>
        public static bool IsEditedByOtherClient(this ObtatoDriveDataViewModel m)
        {
            return m.DataState == ObtatoDriveDataState.EditedByOtherClient;
        }

        /// <summary>
        /// 会計ソフトアップロード対象のファイルか
        /// </summary>
        /// <param name="m"></param>
        /// <returns></returns>
        public static bool IsUpload(this ObtatoDriveDataViewModel m)
        {
            return m.DataState == ObtatoDriveDataState.Upload;
        }

        #endregion
    }
    #endregion
}
