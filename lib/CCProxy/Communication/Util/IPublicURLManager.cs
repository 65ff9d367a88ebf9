namespace Obtato.CommonApp.CCProxy.Communication.Util
{
    /// <summary>
    /// 公開ページの URL
    /// </summary>
    public interface IPublicURLManager
    {
        /// <summary>ドライブから開く方法の説明</summary>
        string OpenFromYDriveURL { get; }

        /// <summary>共有データの説明</summary>
        string RedirectPageShareDataDescriptionURL { get; }

        /// <summary>確認中の操作の説明</summary>
        string WhatsConfOpURL { get; }
    }
}
