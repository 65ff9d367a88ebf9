// Stand-in for the maker's online-update web services (licence check, registration-number check,
// self-update list, user segment, update list, download/install notices), which can't be had.
// The licence and registration checks always refuse. The update list is read from the folder
// that the setting HKCU\Software\Obtato\YmServerStandIn\Folder names on this machine
// (modules.xml there, module files beside it); without the setting the list is empty.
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

        /// <summary>利用者の契約ランク: 登録ユーザー(C)です。</summary>
        public static string GetUserSegment(long productId)
        {
            return "C";
        }

        /// <summary>自己アップデート: 配信しません。</summary>
        public static IList<ModuleEntry> GetSelfUpdateList(long productId)
        {
            return new List<ModuleEntry>();
        }

        /// <summary>更新リスト: フォルダの modules.xml を返します。</summary>
        public static IList<ModuleEntry> GetUpdateList(long productId)
        {
            string folder = Folder;
            string path = folder == null ? null : Path.Combine(folder, "modules.xml");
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
