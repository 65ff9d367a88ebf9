namespace Obtato.YmActivate.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   このクラスによって使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Obtato.YmActivate.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   このリソース型を使用して、すべての資格情報の現在のスレッドの CurrentUICulture プロパティをオーバーライドします
        ///   参照先 厳密に型指定されているリソース クラス。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string AUTH_NUM {
            get {
                return ResourceManager.GetString("AUTH_NUM", resourceCulture);
            }
        }
        
        public static string CAPTION_REGNUM {
            get {
                return ResourceManager.GetString("CAPTION_REGNUM", resourceCulture);
            }
        }
        
        public static string DEAUTH_NUM {
            get {
                return ResourceManager.GetString("DEAUTH_NUM", resourceCulture);
            }
        }
        
        public static string ERROR_DEAUTH_FAIL {
            get {
                return ResourceManager.GetString("ERROR_DEAUTH_FAIL", resourceCulture);
            }
        }
        
        public static string ERROR_DEAUTH_NOREGNUM {
            get {
                return ResourceManager.GetString("ERROR_DEAUTH_NOREGNUM", resourceCulture);
            }
        }
        
        public static string ERROR_EXTENSIONSPAN_OVER_IN_REGNUM {
            get {
                return ResourceManager.GetString("ERROR_EXTENSIONSPAN_OVER_IN_REGNUM", resourceCulture);
            }
        }
        
        public static string ERROR_FAIL {
            get {
                return ResourceManager.GetString("ERROR_FAIL", resourceCulture);
            }
        }
        
        public static string ERROR_FINISH_AVAILABLE_PERIOD {
            get {
                return ResourceManager.GetString("ERROR_FINISH_AVAILABLE_PERIOD", resourceCulture);
            }
        }
        
        public static string ERROR_FINISH_NUM {
            get {
                return ResourceManager.GetString("ERROR_FINISH_NUM", resourceCulture);
            }
        }
        
        public static string ERROR_INVALID_CASE {
            get {
                return ResourceManager.GetString("ERROR_INVALID_CASE", resourceCulture);
            }
        }
        
        public static string ERROR_INVALID_INST_NUM {
            get {
                return ResourceManager.GetString("ERROR_INVALID_INST_NUM", resourceCulture);
            }
        }
        
        public static string ERROR_LICENSE_OVER {
            get {
                return ResourceManager.GetString("ERROR_LICENSE_OVER", resourceCulture);
            }
        }
        
        public static string ERROR_NOT_DEACTIVATED {
            get {
                return ResourceManager.GetString("ERROR_NOT_DEACTIVATED", resourceCulture);
            }
        }
        
        public static string ERROR_NOT_INPUT_REGNUM {
            get {
                return ResourceManager.GetString("ERROR_NOT_INPUT_REGNUM", resourceCulture);
            }
        }
        
        public static string ERROR_REGNUM_DECODE_ERR {
            get {
                return ResourceManager.GetString("ERROR_REGNUM_DECODE_ERR", resourceCulture);
            }
        }
        
        public static string ERROR_REGNUM_INVALID {
            get {
                return ResourceManager.GetString("ERROR_REGNUM_INVALID", resourceCulture);
            }
        }
        
        public static string ERROR_TOP2 {
            get {
                return ResourceManager.GetString("ERROR_TOP2", resourceCulture);
            }
        }
        
        public static string ERROR_UNAUTHORIZED {
            get {
                return ResourceManager.GetString("ERROR_UNAUTHORIZED", resourceCulture);
            }
        }
        
        public static string ERROR_UNKNOWN {
            get {
                return ResourceManager.GetString("ERROR_UNKNOWN", resourceCulture);
            }
        }
        
        public static string ERROR_UNREG_REGNO {
            get {
                return ResourceManager.GetString("ERROR_UNREG_REGNO", resourceCulture);
            }
        }
        
        public static string ERROR_USERAUTHLA {
            get {
                return ResourceManager.GetString("ERROR_USERAUTHLA", resourceCulture);
            }
        }
        
        public static string ERROR_WMI_NOT_RUNNING {
            get {
                return ResourceManager.GetString("ERROR_WMI_NOT_RUNNING", resourceCulture);
            }
        }
        
        public static string FINISH {
            get {
                return ResourceManager.GetString("FINISH", resourceCulture);
            }
        }
        
        public static string G007_G013_TelDescription {
            get {
                return ResourceManager.GetString("G007_G013_TelDescription", resourceCulture);
            }
        }
        
        public static string G013_NaviDescription {
            get {
                return ResourceManager.GetString("G013_NaviDescription", resourceCulture);
            }
        }
        
        public static string INFO_AVAILABLE_PERIOD {
            get {
                return ResourceManager.GetString("INFO_AVAILABLE_PERIOD", resourceCulture);
            }
        }
        
        public static string INFO_AVAILABLE_PERIOD_SHORT {
            get {
                return ResourceManager.GetString("INFO_AVAILABLE_PERIOD_SHORT", resourceCulture);
            }
        }
        
        public static string INFO_BUY_LICENCE {
            get {
                return ResourceManager.GetString("INFO_BUY_LICENCE", resourceCulture);
            }
        }
        
        public static string INFO_CC_PHONE_AUTH {
            get {
                return ResourceManager.GetString("INFO_CC_PHONE_AUTH", resourceCulture);
            }
        }
        
        public static string Info_CCInfo {
            get {
                return ResourceManager.GetString("Info_CCInfo", resourceCulture);
            }
        }
        
        public static string INFO_FINISH {
            get {
                return ResourceManager.GetString("INFO_FINISH", resourceCulture);
            }
        }
        
        public static string INFO_LICENSE_AUTH_COND {
            get {
                return ResourceManager.GetString("INFO_LICENSE_AUTH_COND", resourceCulture);
            }
        }
        
        public static string INFO_NO_AVAILABLE_PERIOD {
            get {
                return ResourceManager.GetString("INFO_NO_AVAILABLE_PERIOD", resourceCulture);
            }
        }
        
        public static string Info_OfflineCCInfo {
            get {
                return ResourceManager.GetString("Info_OfflineCCInfo", resourceCulture);
            }
        }
        
        public static string INFO_REGIST_USER_INFO {
            get {
                return ResourceManager.GetString("INFO_REGIST_USER_INFO", resourceCulture);
            }
        }
        
        public static string INFO_REGISTER_LICENSE {
            get {
                return ResourceManager.GetString("INFO_REGISTER_LICENSE", resourceCulture);
            }
        }
        
        public static string INFO_REGISTER_NOLICENSE {
            get {
                return ResourceManager.GetString("INFO_REGISTER_NOLICENSE", resourceCulture);
            }
        }
        
        public static string INFO_REGNUM_INPUT_COMPLETE {
            get {
                return ResourceManager.GetString("INFO_REGNUM_INPUT_COMPLETE", resourceCulture);
            }
        }
        
        public static string INFO_REGNUM_INPUT_COMPLETE_NOTNEEDACTIVATE {
            get {
                return ResourceManager.GetString("INFO_REGNUM_INPUT_COMPLETE_NOTNEEDACTIVATE", resourceCulture);
            }
        }
        
        public static string INFO_REGNUM_UPDATE_COMPLETE {
            get {
                return ResourceManager.GetString("INFO_REGNUM_UPDATE_COMPLETE", resourceCulture);
            }
        }
        
        public static string Info_UserEntryCCFax {
            get {
                return ResourceManager.GetString("Info_UserEntryCCFax", resourceCulture);
            }
        }
        
        public static string Info_UserEntryCCFax_Timein {
            get {
                return ResourceManager.GetString("Info_UserEntryCCFax_Timein", resourceCulture);
            }
        }
        
        public static string Info_UserEntryCCInternet_Timein {
            get {
                return ResourceManager.GetString("Info_UserEntryCCInternet_Timein", resourceCulture);
            }
        }
        
        public static string Info_UserEntryCCPhone {
            get {
                return ResourceManager.GetString("Info_UserEntryCCPhone", resourceCulture);
            }
        }
        
        public static string Info_UserEntryCCPhone_notIPPhone {
            get {
                return ResourceManager.GetString("Info_UserEntryCCPhone_notIPPhone", resourceCulture);
            }
        }
        
        public static string Info_UserEntryCCPhone_Timein {
            get {
                return ResourceManager.GetString("Info_UserEntryCCPhone_Timein", resourceCulture);
            }
        }
        
        public static string INFO_WELCOME_MESSAGE {
            get {
                return ResourceManager.GetString("INFO_WELCOME_MESSAGE", resourceCulture);
            }
        }
        
        public static string INST_NUM {
            get {
                return ResourceManager.GetString("INST_NUM", resourceCulture);
            }
        }
        
        public static string INSTALL_ID {
            get {
                return ResourceManager.GetString("INSTALL_ID", resourceCulture);
            }
        }
        
        public static string LICENSE_AUTH {
            get {
                return ResourceManager.GetString("LICENSE_AUTH", resourceCulture);
            }
        }
        
        public static string LICENSE_DEAUTH {
            get {
                return ResourceManager.GetString("LICENSE_DEAUTH", resourceCulture);
            }
        }
        
        public static string LICENSE_ID {
            get {
                return ResourceManager.GetString("LICENSE_ID", resourceCulture);
            }
        }
        
        public static string LINK_BUY_LICENCE_STR {
            get {
                return ResourceManager.GetString("LINK_BUY_LICENCE_STR", resourceCulture);
            }
        }
        
        public static string M024 {
            get {
                return ResourceManager.GetString("M024", resourceCulture);
            }
        }
        
        public static string M025 {
            get {
                return ResourceManager.GetString("M025", resourceCulture);
            }
        }
        
        public static string M101 {
            get {
                return ResourceManager.GetString("M101", resourceCulture);
            }
        }
        
        public static string M102 {
            get {
                return ResourceManager.GetString("M102", resourceCulture);
            }
        }
        
        public static string M103 {
            get {
                return ResourceManager.GetString("M103", resourceCulture);
            }
        }
        
        public static string M104 {
            get {
                return ResourceManager.GetString("M104", resourceCulture);
            }
        }
        
        public static string M105 {
            get {
                return ResourceManager.GetString("M105", resourceCulture);
            }
        }
        
        public static string M108 {
            get {
                return ResourceManager.GetString("M108", resourceCulture);
            }
        }
        
        public static string M109 {
            get {
                return ResourceManager.GetString("M109", resourceCulture);
            }
        }
        
        public static string M110 {
            get {
                return ResourceManager.GetString("M110", resourceCulture);
            }
        }
        
        public static string M220 {
            get {
                return ResourceManager.GetString("M220", resourceCulture);
            }
        }
        
        public static string MESSAGE_BUY_OBTATO_PRODUCT {
            get {
                return ResourceManager.GetString("MESSAGE_BUY_OBTATO_PRODUCT", resourceCulture);
            }
        }
        
        public static string MESSAGE_CHECK_LICENSE_STATUS {
            get {
                return ResourceManager.GetString("MESSAGE_CHECK_LICENSE_STATUS", resourceCulture);
            }
        }
        
        public static string NEXT {
            get {
                return ResourceManager.GetString("NEXT", resourceCulture);
            }
        }
        
        public static string PRODUCT_PREFIX {
            get {
                return ResourceManager.GetString("PRODUCT_PREFIX", resourceCulture);
            }
        }
        
        public static string ProductSerial_FormatError {
            get {
                return ResourceManager.GetString("ProductSerial_FormatError", resourceCulture);
            }
        }
        
        public static string ReceptionTimeNavigation {
            get {
                return ResourceManager.GetString("ReceptionTimeNavigation", resourceCulture);
            }
        }
        
        public static string Url_License1 {
            get {
                return ResourceManager.GetString("Url_License1", resourceCulture);
            }
        }
        
        public static string Url_LicenseStatus {
            get {
                return ResourceManager.GetString("Url_LicenseStatus", resourceCulture);
            }
        }
        
        public static string Url_OfflineActivationNo {
            get {
                return ResourceManager.GetString("Url_OfflineActivationNo", resourceCulture);
            }
        }
        
        public static string Url_OfflineDeactivationNo {
            get {
                return ResourceManager.GetString("Url_OfflineDeactivationNo", resourceCulture);
            }
        }
        
        public static string URL_PASSWORD_REREGIST {
            get {
                return ResourceManager.GetString("URL_PASSWORD_REREGIST", resourceCulture);
            }
        }
        
        public static string Url_Security {
            get {
                return ResourceManager.GetString("Url_Security", resourceCulture);
            }
        }
        
        public static string Url_UserEntry {
            get {
                return ResourceManager.GetString("Url_UserEntry", resourceCulture);
            }
        }
        
        public static string Url_ObtatoStore {
            get {
                return ResourceManager.GetString("Url_ObtatoStore", resourceCulture);
            }
        }
        
        public static string UserAuthErr_Password {
            get {
                return ResourceManager.GetString("UserAuthErr_Password", resourceCulture);
            }
        }
        
        public static string UserAuthErr_TelNo {
            get {
                return ResourceManager.GetString("UserAuthErr_TelNo", resourceCulture);
            }
        }
        
        public static string UserAuthWiz_RegistedUser {
            get {
                return ResourceManager.GetString("UserAuthWiz_RegistedUser", resourceCulture);
            }
        }
        
        public static string UserAuthWiz_UnregistedUser {
            get {
                return ResourceManager.GetString("UserAuthWiz_UnregistedUser", resourceCulture);
            }
        }
        
        public static string WARNING_AUTH_FILE_INITALIZED {
            get {
                return ResourceManager.GetString("WARNING_AUTH_FILE_INITALIZED", resourceCulture);
            }
        }
        
        public static string WARNING_FAIL_DEAUTH {
            get {
                return ResourceManager.GetString("WARNING_FAIL_DEAUTH", resourceCulture);
            }
        }
        
        public static string WARNING_FILE_ACCESS {
            get {
                return ResourceManager.GetString("WARNING_FILE_ACCESS", resourceCulture);
            }
        }
        
        public static string WARNING_FINISH {
            get {
                return ResourceManager.GetString("WARNING_FINISH", resourceCulture);
            }
        }
        
        public static string WARNING_TOP1 {
            get {
                return ResourceManager.GetString("WARNING_TOP1", resourceCulture);
            }
        }
        
        public static string WARNING_TOP2 {
            get {
                return ResourceManager.GetString("WARNING_TOP2", resourceCulture);
            }
        }
    }
}
