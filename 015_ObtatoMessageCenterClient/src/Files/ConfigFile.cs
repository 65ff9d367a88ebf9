/*
 * Holds the message center's user settings, the notification level and whether a product start
 * shows the window, as one lazily loaded instance saved through the base file class.
 */
namespace Obtato.MessageCenter.Client.Files
{
    /// <summary>
    /// メッセージセンターの設定（Config.xml）
    /// </summary>
    public class ConfigFile : SettingFile<ConfigFile>
    {
        private static ConfigFile instance;

        public static ConfigFile Instance
        {
            // The first read loads the file, or defaults when it is missing or fails to
            // deserialize; later reads reuse that object, so Save on it writes its changes back.
            get { return instance ?? (instance = Load("Config.xml")); }
        }

        protected override string FileName
        {
            get { return "Config.xml"; }
        }

        public NotificationSettings Notification { get; set; } = new NotificationSettings();

        public ProductStartSettings ProductStart { get; set; } = new ProductStartSettings();

        /// <summary>
        /// 新着の通知
        /// </summary>
        public class NotificationSettings
        {
            /// <summary>
            /// 通知のレベル（2: 重要な情報のみ、それ以外: すべての情報）
            /// </summary>
            public int Level { get; set; }
        }

        /// <summary>
        /// 製品から起動されたとき
        /// </summary>
        public class ProductStartSettings
        {
            /// <summary>
            /// ウィンドウを表示するかどうか
            /// </summary>
            public bool ShowWindow { get; set; } = true;
        }
    }
}
