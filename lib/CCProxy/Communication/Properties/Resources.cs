namespace Obtato.CommonApp.CCProxy.Communication.Properties
{
    /// <summary>
    /// 共通クライアントの定数（起動スイッチ、共有メモリ名、レジストリ名、フォルダ名、メッセージ）
    /// </summary>
    public static class Resources
    {
        /// <summary>データを開く（大文字で比較）</summary>
        public static string BootParam_DataOpen { get { return "/DATAOPEN"; } }

        /// <summary>データを開く：OL連携</summary>
        public static string BootParam_DataOpen_OLRenkei { get { return "/DATAOPEN OLRENKEI"; } }

        /// <summary>データを開く：ローカル</summary>
        public static string BootParam_DataOpen_Local { get { return "/DATAOPEN LOCAL"; } }

        /// <summary>製品からの起動（続けて ":製品ID"）</summary>
        public static string BootParam_Product_Root { get { return "/S:PRODUCT:"; } }

        /// <summary>ログオン時の起動</summary>
        public static string BootParam_Logon { get { return "/LOGON"; } }

        /// <summary>ウィンドウを表示しない起動</summary>
        public static string BootParam_Silent { get { return "/SILENT"; } }

        /// <summary>サービスからの起動</summary>
        public static string BoorParam_Service { get { return "/SERVICE"; } }

        /// <summary>サポートサービスからの起動</summary>
        public static string BoorParam_SupportService { get { return "/SUPPORTSERVICE"; } }

        /// <summary>設定フォルダ名</summary>
        public static string Folder_Configuration { get { return "Configuration"; } }

        /// <summary>ユーザーIDの共有メモリ名</summary>
        public static string MMFNameUserID { get { return "Obtato.CommonApp.UserID"; } }

        /// <summary>未ログイン時のユーザーフォルダ名</summary>
        public static string NonLoginUserFolder { get { return "NotLogin"; } }

        /// <summary>OL連携サービスの既定 URL（この端末）</summary>
        public static string OLRenkeiSvcUrlRoot { get { return "https://localhost/OLRenkei/OLRenkeiService.svc"; } }

        /// <summary>OL連携サービス URL を上書きするレジストリキー（HKLM）</summary>
        public static string RegistryKey_DebugOLRenkeiSvcUrl { get { return @"SOFTWARE\Obtato\CommonApp\Debug"; } }

        /// <summary>OL連携サービス URL を上書きするレジストリ値の名前</summary>
        public static string Registry_DebugOLRenkeiSvcUrlKey { get { return "OLRenkeiSvcUrl"; } }

        /// <summary>ドライブ連携のエラーメッセージ（{0}: 結果コード）</summary>
        public static string MSG1040 { get { return "ドライブとの連携でエラーが発生しました。（エラーコード：{0}）"; } }
    }
}
