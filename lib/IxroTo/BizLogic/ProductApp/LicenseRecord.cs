/*
 * Per-module license file of name=value lines, kept in memory as a dictionary. Open parses an
 * existing file or returns null, Create writes an empty file and returns its record, and the
 * indexer reads and edits values. Save rewrites the whole file from the dictionary, so edits stay
 * in memory until it is called.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Obtato.IxroTo.BizLogic.ProductApp
{
    /// <summary>
    /// 製品ごとのライセンス情報ファイル(共通アプリケーションデータ\Obtato\License\Module&lt;ID&gt;.lic)です。
    /// 「名前=値」の行で、登録番号・お客様番号・認証解除中の印・ユーザー登録案内回数を保持します。
    /// 認証済みの状態は保持しません(認証サーバーだけが与えるため)。
    /// </summary>
    public class LicenseRecord
    {
        /// <summary>
        /// Default comparer, so names are case-sensitive.
        /// </summary>
        private readonly Dictionary<string, string> _values = new Dictionary<string, string>();

        private LicenseRecord(string path)
        {
            FilePath = path;
        }

        /// <summary>ファイルのパス</summary>
        public string FilePath { get; private set; }

        /// <summary>ライセンス情報ファイルを置くフォルダ</summary>
        public static string Directory
        {
            // Under the all-users application data folder, so it is machine-wide rather than per
            // user.
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Obtato", "License"); }
        }

        /// <summary>値を取得します。ない場合は null です。</summary>
        public string this[string name]
        {
            get
            {
                string value;
                return _values.TryGetValue(name, out value) ? value : null;
            }
            set
            {
                // Null or empty removes the name, so Save writes no line for it and the getter
                // then returns null.
                if (string.IsNullOrEmpty(value))
                    _values.Remove(name);
                else
                    _values[name] = value;
            }
        }

        /// <summary>モジュールのライセンス情報ファイルのパス</summary>
        public static string GetPath(string moduleId)
        {
            // moduleId is used as given, e.g. "123" gives Module123.lic; no padding is added.
            return Path.Combine(Directory, "Module" + moduleId + ".lic");
        }

        /// <summary>ファイルを読み込みます。ファイルがない場合は null を返します。</summary>
        public static LicenseRecord Open(string moduleId)
        {
            var record = new LicenseRecord(GetPath(moduleId));
            // A missing file gives null, so callers pick Create for a first record.
            if (!File.Exists(record.FilePath))
                return null;
            foreach (string line in File.ReadAllLines(record.FilePath, Encoding.UTF8))
            {
                // Splits at the first '=' only, so values may contain '='; lines without '=' or
                // starting with it are skipped, keys and values are trimmed, and a later duplicate
                // key wins.
                int i = line.IndexOf('=');
                if (i > 0)
                    record._values[line.Substring(0, i).Trim()] = line.Substring(i + 1).Trim();
            }
            return record;
        }

        /// <summary>空のライセンス情報を作成して保存します。</summary>
        public static LicenseRecord Create(string moduleId)
        {
            var record = new LicenseRecord(GetPath(moduleId));
            // Writes an empty file, replacing any existing one.
            record.Save();
            return record;
        }

        /// <summary>ファイルに保存します。</summary>
        public void Save()
        {
            // Creates the License folder if it is missing and does nothing if it exists.
            System.IO.Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            var lines = new List<string>();
            // Dictionary order is not guaranteed, so line order may differ from the file that was
            // read.
            foreach (var pair in _values)
                lines.Add(pair.Key + "=" + pair.Value);
            // Open also reads UTF-8, so non-ASCII values read back unchanged.
            File.WriteAllLines(FilePath, lines.ToArray(), Encoding.UTF8);
        }
    }
}
