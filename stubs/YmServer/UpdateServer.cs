// Stand-in for the maker's online-update web services (licence check, registration-number check,
// self-update list, user segment, update list, download/install notices), which can't be had.
// The licence and registration checks always refuse. The answers are read from the folder that
// the setting HKCU\Software\Obtato\YmServerStandIn\Folder names on this machine: the update list
// modules_<product id>.xml or else modules.xml, the self-update list selfupdate.xml (both
// List<ModuleEntry>), the user segment segment.txt (C without it), module files beside them;
// without the setting or a file the list is empty.
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using Microsoft.Win32;

namespace Obtato.YmServer
{
    /// <summary>更新リストの 1 件(サーバーの応答データ)</summary>
    [DataContract(Namespace = "")]
    public class ModuleEntry
    {
        [DataMember] public long module_id { get; set; }
        [DataMember] public string module_name { get; set; }
        [DataMember] public int required { get; set; }
        [DataMember] public string segment { get; set; }
        [DataMember] public string cmd_line_info { get; set; }
        [DataMember] public string file_name { get; set; }
        [DataMember] public string mskb_name { get; set; }
        [DataMember] public string version { get; set; }
    }

    public static class UpdateServer
    {
        public const string SettingKey = @"Software\Obtato\YmServerStandIn";

        /// <summary>モジュールを置くフォルダ(設定がなければ null)</summary>
        public static string Folder
        {
            get
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(SettingKey))
                {
                    return key == null ? null : key.GetValue("Folder") as string;
                }
            }
        }

        /// <summary>ライセンス確認: 常に拒否します。</summary>
        public static bool CheckLicense(long productId, out string message)
        {
            message = "ライセンスを確認できませんでした。";
            return false;
        }

        /// <summary>製品登録番号の確認: 常に拒否します。</summary>
        public static bool CheckRegistrationNumber(long productId)
        {
            return false;
        }

        /// <summary>利用者の契約ランク: フォルダの segment.txt(なければ登録ユーザー C)です。</summary>
        public static string GetUserSegment(long productId)
        {
            string path = Folder == null ? null : Path.Combine(Folder, "segment.txt");
            return path != null && File.Exists(path) ? File.ReadAllText(path).Trim() : "C";
        }

        /// <summary>自己アップデート: フォルダの selfupdate.xml を返します。</summary>
        public static IList<ModuleEntry> GetSelfUpdateList(long productId)
        {
            return ReadList("selfupdate.xml");
        }

        /// <summary>更新リスト: フォルダの modules_&lt;製品 ID&gt;.xml、なければ modules.xml を返します。</summary>
        public static IList<ModuleEntry> GetUpdateList(long productId)
        {
            string own = "modules_" + productId + ".xml";
            return ReadList(Folder != null && File.Exists(Path.Combine(Folder, own)) ? own : "modules.xml");
        }

        private static IList<ModuleEntry> ReadList(string name)
        {
            string path = Folder == null ? null : Path.Combine(Folder, name);
            if (path == null || !File.Exists(path))
                return new List<ModuleEntry>();
            using (FileStream stream = File.OpenRead(path))
            {
                return (List<ModuleEntry>)new DataContractSerializer(typeof(List<ModuleEntry>)).ReadObject(stream);
            }
        }

        /// <summary>モジュールファイルの URL</summary>
        public static string GetModuleUrl(string fileName)
        {
            return new System.Uri(Path.Combine(Folder ?? Path.GetTempPath(), fileName)).AbsoluteUri;
        }

        /// <summary>完了通知: 受け付けるだけです。</summary>
        public static void Notify(string kind, long productId, long[] moduleIds)
        {
        }
    }
}
