namespace Obtato.MessageCenter.Client.Properties {
    /// <summary>
    ///   ローカライズされた文字列などを検索するための、厳密に型指定されたリソース クラスです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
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
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Obtato.MessageCenter.Client.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   厳密に型指定されたこのリソース クラスを使用して、すべての resource lookup のカレント スレッドの CurrentUICulture
        ///   プロパティをオーバーライドします。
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
        
        public static string AppCaption {
            get {
                return ResourceManager.GetString("AppCaption", resourceCulture);
            }
        }
        
        public static string BK001 {
            get {
                return ResourceManager.GetString("BK001", resourceCulture);
            }
        }
        
        public static string G100_NotExistFilteringResult {
            get {
                return ResourceManager.GetString("G100_NotExistFilteringResult", resourceCulture);
            }
        }
        
        public static string G100_NotExistShareDataText01 {
            get {
                return ResourceManager.GetString("G100_NotExistShareDataText01", resourceCulture);
            }
        }
        
        public static string G100_NotExistShareDataText02 {
            get {
                return ResourceManager.GetString("G100_NotExistShareDataText02", resourceCulture);
            }
        }
        
        public static string G100_ShareDataDescriptionText {
            get {
                return ResourceManager.GetString("G100_ShareDataDescriptionText", resourceCulture);
            }
        }
        
        public static string G100_WindowCloseButtonCaption {
            get {
                return ResourceManager.GetString("G100_WindowCloseButtonCaption", resourceCulture);
            }
        }
        
        public static string G100_WindowMaximumButtonCaption {
            get {
                return ResourceManager.GetString("G100_WindowMaximumButtonCaption", resourceCulture);
            }
        }
        
        public static string G100_WindowMinimumButtonCaption {
            get {
                return ResourceManager.GetString("G100_WindowMinimumButtonCaption", resourceCulture);
            }
        }
        
        public static string G100_WindowNormalizeButtonCaption {
            get {
                return ResourceManager.GetString("G100_WindowNormalizeButtonCaption", resourceCulture);
            }
        }
        
        public static string G201_TLS12NavigationMessage {
            get {
                return ResourceManager.GetString("G201_TLS12NavigationMessage", resourceCulture);
            }
        }
        
        public static string L61400_0 {
            get {
                return ResourceManager.GetString("L61400_0", resourceCulture);
            }
        }
        
        public static string L61400_1 {
            get {
                return ResourceManager.GetString("L61400_1", resourceCulture);
            }
        }
        
        public static string L61400_10 {
            get {
                return ResourceManager.GetString("L61400_10", resourceCulture);
            }
        }
        
        public static string L61400_1000 {
            get {
                return ResourceManager.GetString("L61400_1000", resourceCulture);
            }
        }
        
        public static string L61400_1001 {
            get {
                return ResourceManager.GetString("L61400_1001", resourceCulture);
            }
        }
        
        public static string L61400_11 {
            get {
                return ResourceManager.GetString("L61400_11", resourceCulture);
            }
        }
        
        public static string L61400_12 {
            get {
                return ResourceManager.GetString("L61400_12", resourceCulture);
            }
        }
        
        public static string L61400_13 {
            get {
                return ResourceManager.GetString("L61400_13", resourceCulture);
            }
        }
        
        public static string L61400_14 {
            get {
                return ResourceManager.GetString("L61400_14", resourceCulture);
            }
        }
        
        public static string L61400_2 {
            get {
                return ResourceManager.GetString("L61400_2", resourceCulture);
            }
        }
        
        public static string L61400_2000 {
            get {
                return ResourceManager.GetString("L61400_2000", resourceCulture);
            }
        }
        
        public static string L61400_2001 {
            get {
                return ResourceManager.GetString("L61400_2001", resourceCulture);
            }
        }
        
        public static string L61400_2002 {
            get {
                return ResourceManager.GetString("L61400_2002", resourceCulture);
            }
        }
        
        public static string L61400_2003 {
            get {
                return ResourceManager.GetString("L61400_2003", resourceCulture);
            }
        }
        
        public static string L61400_2004 {
            get {
                return ResourceManager.GetString("L61400_2004", resourceCulture);
            }
        }
        
        public static string L61400_3 {
            get {
                return ResourceManager.GetString("L61400_3", resourceCulture);
            }
        }
        
        public static string L61400_4 {
            get {
                return ResourceManager.GetString("L61400_4", resourceCulture);
            }
        }
        
        public static string L61400_5 {
            get {
                return ResourceManager.GetString("L61400_5", resourceCulture);
            }
        }
        
        public static string L61400_6 {
            get {
                return ResourceManager.GetString("L61400_6", resourceCulture);
            }
        }
        
        public static string L61400_7 {
            get {
                return ResourceManager.GetString("L61400_7", resourceCulture);
            }
        }
        
        public static string L61400_8 {
            get {
                return ResourceManager.GetString("L61400_8", resourceCulture);
            }
        }
        
        public static string L61400_9 {
            get {
                return ResourceManager.GetString("L61400_9", resourceCulture);
            }
        }
        
        public static string L61401_0 {
            get {
                return ResourceManager.GetString("L61401_0", resourceCulture);
            }
        }
        
        public static string L61401_1 {
            get {
                return ResourceManager.GetString("L61401_1", resourceCulture);
            }
        }
        
        public static string L61401_10 {
            get {
                return ResourceManager.GetString("L61401_10", resourceCulture);
            }
        }
        
        public static string L61401_1000 {
            get {
                return ResourceManager.GetString("L61401_1000", resourceCulture);
            }
        }
        
        public static string L61401_1001 {
            get {
                return ResourceManager.GetString("L61401_1001", resourceCulture);
            }
        }
        
        public static string L61401_1002 {
            get {
                return ResourceManager.GetString("L61401_1002", resourceCulture);
            }
        }
        
        public static string L61401_1003 {
            get {
                return ResourceManager.GetString("L61401_1003", resourceCulture);
            }
        }
        
        public static string L61401_11 {
            get {
                return ResourceManager.GetString("L61401_11", resourceCulture);
            }
        }
        
        public static string L61401_2 {
            get {
                return ResourceManager.GetString("L61401_2", resourceCulture);
            }
        }
        
        public static string L61401_2000 {
            get {
                return ResourceManager.GetString("L61401_2000", resourceCulture);
            }
        }
        
        public static string L61401_2001 {
            get {
                return ResourceManager.GetString("L61401_2001", resourceCulture);
            }
        }
        
        public static string L61401_2002 {
            get {
                return ResourceManager.GetString("L61401_2002", resourceCulture);
            }
        }
        
        public static string L61401_2003 {
            get {
                return ResourceManager.GetString("L61401_2003", resourceCulture);
            }
        }
        
        public static string L61401_2004 {
            get {
                return ResourceManager.GetString("L61401_2004", resourceCulture);
            }
        }
        
        public static string L61401_2005 {
            get {
                return ResourceManager.GetString("L61401_2005", resourceCulture);
            }
        }
        
        public static string L61401_2006 {
            get {
                return ResourceManager.GetString("L61401_2006", resourceCulture);
            }
        }
        
        public static string L61401_2007 {
            get {
                return ResourceManager.GetString("L61401_2007", resourceCulture);
            }
        }
        
        public static string L61401_2008 {
            get {
                return ResourceManager.GetString("L61401_2008", resourceCulture);
            }
        }
        
        public static string L61401_3 {
            get {
                return ResourceManager.GetString("L61401_3", resourceCulture);
            }
        }
        
        public static string L61401_4 {
            get {
                return ResourceManager.GetString("L61401_4", resourceCulture);
            }
        }
        
        public static string L61401_5 {
            get {
                return ResourceManager.GetString("L61401_5", resourceCulture);
            }
        }
        
        public static string L61401_6 {
            get {
                return ResourceManager.GetString("L61401_6", resourceCulture);
            }
        }
        
        public static string L61401_7 {
            get {
                return ResourceManager.GetString("L61401_7", resourceCulture);
            }
        }
        
        public static string L61401_8 {
            get {
                return ResourceManager.GetString("L61401_8", resourceCulture);
            }
        }
        
        public static string L61401_9 {
            get {
                return ResourceManager.GetString("L61401_9", resourceCulture);
            }
        }
        
        public static string L61402_0 {
            get {
                return ResourceManager.GetString("L61402_0", resourceCulture);
            }
        }
        
        public static string L61403_0 {
            get {
                return ResourceManager.GetString("L61403_0", resourceCulture);
            }
        }
        
        public static string L61404_0 {
            get {
                return ResourceManager.GetString("L61404_0", resourceCulture);
            }
        }
        
        public static string L61404_2000 {
            get {
                return ResourceManager.GetString("L61404_2000", resourceCulture);
            }
        }
        
        public static string L61404_2001 {
            get {
                return ResourceManager.GetString("L61404_2001", resourceCulture);
            }
        }
        
        public static string L61405_0 {
            get {
                return ResourceManager.GetString("L61405_0", resourceCulture);
            }
        }
        
        public static string L61405_2 {
            get {
                return ResourceManager.GetString("L61405_2", resourceCulture);
            }
        }
        
        public static string L61405_2000 {
            get {
                return ResourceManager.GetString("L61405_2000", resourceCulture);
            }
        }
        
        public static string L61405_2001 {
            get {
                return ResourceManager.GetString("L61405_2001", resourceCulture);
            }
        }
        
        public static string L61405_2002 {
            get {
                return ResourceManager.GetString("L61405_2002", resourceCulture);
            }
        }
        
        public static string L61405_2003 {
            get {
                return ResourceManager.GetString("L61405_2003", resourceCulture);
            }
        }
        
        public static string L61406_0 {
            get {
                return ResourceManager.GetString("L61406_0", resourceCulture);
            }
        }
        
        public static string L61406_2000 {
            get {
                return ResourceManager.GetString("L61406_2000", resourceCulture);
            }
        }
        
        public static string L61407_0 {
            get {
                return ResourceManager.GetString("L61407_0", resourceCulture);
            }
        }
        
        public static string L61407_1 {
            get {
                return ResourceManager.GetString("L61407_1", resourceCulture);
            }
        }
        
        public static string L61407_2000 {
            get {
                return ResourceManager.GetString("L61407_2000", resourceCulture);
            }
        }
        
        public static string L61409_0 {
            get {
                return ResourceManager.GetString("L61409_0", resourceCulture);
            }
        }
        
        public static string L61409_2000 {
            get {
                return ResourceManager.GetString("L61409_2000", resourceCulture);
            }
        }
        
        public static string L61499_2500 {
            get {
                return ResourceManager.GetString("L61499_2500", resourceCulture);
            }
        }
        
        public static string L61810_0 {
            get {
                return ResourceManager.GetString("L61810_0", resourceCulture);
            }
        }
        
        public static string L61810_1 {
            get {
                return ResourceManager.GetString("L61810_1", resourceCulture);
            }
        }
        
        public static string L61810_1000 {
            get {
                return ResourceManager.GetString("L61810_1000", resourceCulture);
            }
        }
        
        public static string L61810_2000 {
            get {
                return ResourceManager.GetString("L61810_2000", resourceCulture);
            }
        }
        
        public static string M001 {
            get {
                return ResourceManager.GetString("M001", resourceCulture);
            }
        }
        
        public static string M002 {
            get {
                return ResourceManager.GetString("M002", resourceCulture);
            }
        }
        
        public static string M003 {
            get {
                return ResourceManager.GetString("M003", resourceCulture);
            }
        }
        
        public static string M004 {
            get {
                return ResourceManager.GetString("M004", resourceCulture);
            }
        }
        
        public static string M005 {
            get {
                return ResourceManager.GetString("M005", resourceCulture);
            }
        }
        
        public static string M006 {
            get {
                return ResourceManager.GetString("M006", resourceCulture);
            }
        }
        
        public static string M007 {
            get {
                return ResourceManager.GetString("M007", resourceCulture);
            }
        }
        
        public static string M008 {
            get {
                return ResourceManager.GetString("M008", resourceCulture);
            }
        }
        
        public static string M009 {
            get {
                return ResourceManager.GetString("M009", resourceCulture);
            }
        }
        
        public static string M010 {
            get {
                return ResourceManager.GetString("M010", resourceCulture);
            }
        }
        
        public static string M011 {
            get {
                return ResourceManager.GetString("M011", resourceCulture);
            }
        }
        
        public static string M012 {
            get {
                return ResourceManager.GetString("M012", resourceCulture);
            }
        }
        
        public static string M013 {
            get {
                return ResourceManager.GetString("M013", resourceCulture);
            }
        }
        
        public static string M014 {
            get {
                return ResourceManager.GetString("M014", resourceCulture);
            }
        }
        
        public static string M015 {
            get {
                return ResourceManager.GetString("M015", resourceCulture);
            }
        }
        
        public static string M016 {
            get {
                return ResourceManager.GetString("M016", resourceCulture);
            }
        }
        
        public static string M017 {
            get {
                return ResourceManager.GetString("M017", resourceCulture);
            }
        }
        
        public static string M018 {
            get {
                return ResourceManager.GetString("M018", resourceCulture);
            }
        }
        
        public static string M019 {
            get {
                return ResourceManager.GetString("M019", resourceCulture);
            }
        }
        
        public static string M1001 {
            get {
                return ResourceManager.GetString("M1001", resourceCulture);
            }
        }
        
        public static string M1002 {
            get {
                return ResourceManager.GetString("M1002", resourceCulture);
            }
        }
        
        public static string M1003 {
            get {
                return ResourceManager.GetString("M1003", resourceCulture);
            }
        }
        
        public static string M1004 {
            get {
                return ResourceManager.GetString("M1004", resourceCulture);
            }
        }
        
        public static string M1005 {
            get {
                return ResourceManager.GetString("M1005", resourceCulture);
            }
        }
        
        public static string M1006 {
            get {
                return ResourceManager.GetString("M1006", resourceCulture);
            }
        }
        
        public static string M1007 {
            get {
                return ResourceManager.GetString("M1007", resourceCulture);
            }
        }
        
        public static string M1008 {
            get {
                return ResourceManager.GetString("M1008", resourceCulture);
            }
        }
        
        public static string M1009 {
            get {
                return ResourceManager.GetString("M1009", resourceCulture);
            }
        }
        
        public static string M1010 {
            get {
                return ResourceManager.GetString("M1010", resourceCulture);
            }
        }
        
        public static string M1011 {
            get {
                return ResourceManager.GetString("M1011", resourceCulture);
            }
        }
        
        public static string M1012 {
            get {
                return ResourceManager.GetString("M1012", resourceCulture);
            }
        }
        
        public static string M1013 {
            get {
                return ResourceManager.GetString("M1013", resourceCulture);
            }
        }
        
        public static string M1014 {
            get {
                return ResourceManager.GetString("M1014", resourceCulture);
            }
        }
        
        public static string M1015 {
            get {
                return ResourceManager.GetString("M1015", resourceCulture);
            }
        }
        
        public static string M1016 {
            get {
                return ResourceManager.GetString("M1016", resourceCulture);
            }
        }
        
        public static string M2001 {
            get {
                return ResourceManager.GetString("M2001", resourceCulture);
            }
        }
        
        public static string M2002 {
            get {
                return ResourceManager.GetString("M2002", resourceCulture);
            }
        }
        
        public static string M2003 {
            get {
                return ResourceManager.GetString("M2003", resourceCulture);
            }
        }
        
        public static string M3001 {
            get {
                return ResourceManager.GetString("M3001", resourceCulture);
            }
        }
        
        public static string M4001 {
            get {
                return ResourceManager.GetString("M4001", resourceCulture);
            }
        }
        
        public static string M4002 {
            get {
                return ResourceManager.GetString("M4002", resourceCulture);
            }
        }
        
        public static string M4003 {
            get {
                return ResourceManager.GetString("M4003", resourceCulture);
            }
        }
        
        public static string M4004 {
            get {
                return ResourceManager.GetString("M4004", resourceCulture);
            }
        }
        
        public static string M4005 {
            get {
                return ResourceManager.GetString("M4005", resourceCulture);
            }
        }
        
        public static string M4006 {
            get {
                return ResourceManager.GetString("M4006", resourceCulture);
            }
        }
        
        public static string M4007 {
            get {
                return ResourceManager.GetString("M4007", resourceCulture);
            }
        }
        
        public static string M4008 {
            get {
                return ResourceManager.GetString("M4008", resourceCulture);
            }
        }
        
        public static string M4009 {
            get {
                return ResourceManager.GetString("M4009", resourceCulture);
            }
        }
        
        public static string M4010 {
            get {
                return ResourceManager.GetString("M4010", resourceCulture);
            }
        }
        
        public static string M4011 {
            get {
                return ResourceManager.GetString("M4011", resourceCulture);
            }
        }
        
        public static string M4012 {
            get {
                return ResourceManager.GetString("M4012", resourceCulture);
            }
        }
        
        public static string M4013 {
            get {
                return ResourceManager.GetString("M4013", resourceCulture);
            }
        }
        
        public static System.Drawing.Icon mcNotify_Important {
            get {
                object obj = ResourceManager.GetObject("mcNotify_Important", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static System.Drawing.Icon mcNotify_ImportantFlash {
            get {
                object obj = ResourceManager.GetObject("mcNotify_ImportantFlash", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static System.Drawing.Icon mcNotify_New {
            get {
                object obj = ResourceManager.GetObject("mcNotify_New", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static System.Drawing.Icon mcNotify_NewFlash {
            get {
                object obj = ResourceManager.GetObject("mcNotify_NewFlash", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static System.Drawing.Icon mcNotify_NoConnection {
            get {
                object obj = ResourceManager.GetObject("mcNotify_NoConnection", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static System.Drawing.Icon mcNotify_Normal {
            get {
                object obj = ResourceManager.GetObject("mcNotify_Normal", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static string MSG_C001 {
            get {
                return ResourceManager.GetString("MSG_C001", resourceCulture);
            }
        }
        
        public static string MSG_C002 {
            get {
                return ResourceManager.GetString("MSG_C002", resourceCulture);
            }
        }
        
        public static string MSG003 {
            get {
                return ResourceManager.GetString("MSG003", resourceCulture);
            }
        }
        
        public static string MultiProductName_Kyuyo {
            get {
                return ResourceManager.GetString("MultiProductName_Kyuyo", resourceCulture);
            }
        }
        
        public static string MultProductName_Kaikei {
            get {
                return ResourceManager.GetString("MultProductName_Kaikei", resourceCulture);
            }
        }
        
        public static string ProductName_BlueOL {
            get {
                return ResourceManager.GetString("ProductName_BlueOL", resourceCulture);
            }
        }
        
        public static string ProductName_KaikeiOL {
            get {
                return ResourceManager.GetString("ProductName_KaikeiOL", resourceCulture);
            }
        }
        
        public static string ProductName_WhiteOL {
            get {
                return ResourceManager.GetString("ProductName_WhiteOL", resourceCulture);
            }
        }
        
        public static string Registry_Plugin {
            get {
                return ResourceManager.GetString("Registry_Plugin", resourceCulture);
            }
        }
        
        public static string RegistryKey_MyPotalKey {
            get {
                return ResourceManager.GetString("RegistryKey_MyPotalKey", resourceCulture);
            }
        }
        
        public static string URL0024 {
            get {
                return ResourceManager.GetString("URL0024", resourceCulture);
            }
        }
        
        public static System.Drawing.Icon obtato_blue {
            get {
                object obj = ResourceManager.GetObject("obtato_blue", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static System.Drawing.Icon obtato_gold {
            get {
                object obj = ResourceManager.GetObject("obtato_gold", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static System.Drawing.Icon obtato_gray {
            get {
                object obj = ResourceManager.GetObject("obtato_gray", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static System.Drawing.Icon obtato_red {
            get {
                object obj = ResourceManager.GetObject("obtato_red", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static string Z016_FilePath {
            get {
                return ResourceManager.GetString("Z016_FilePath", resourceCulture);
            }
        }
    }
}
