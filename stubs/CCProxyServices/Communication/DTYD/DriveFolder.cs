// Stand-in for the maker's drive service that the drive client (CCProxy DTYD) talks to: the drive is
// the folder named by HKCU\Software\Obtato\DriveStandIn (value "Folder") on this machine, laid out
// as <folder>\<root id>\<folder name>\<file>. A root is the drive of a business group, named by its
// id (0: the user's own drive). Files and folders get ids made from their path under the drive.
// Without the setting or the folder the drive service is unreachable (72010).
namespace Obtato.CommonApp.CCProxy.Communication.DTYD
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Security.Cryptography;
    using System.Text;
    using Microsoft.Win32;
    using Obtato.CommonApp.CCProxy.Communication.DataDef.Exceptions;
    using Obtato.Drive.OLRenkei.Interface.DotNet35;
    using Obtato.Drive.OLRenkei.Interface.DTO;

    public static class DriveFolder
    {
        public const string SettingKey = @"Software\Obtato\DriveStandIn";

        /// <summary>
        /// ドライブのファイルの一覧（ルートごと）。ドライブがなければ空です。
        /// </summary>
        public static List<OLYDDataList> List()
        {
            var drive = Folder;
            var lists = new List<OLYDDataList>();
            foreach (var root in drive == null ? new string[0] : Directory.GetDirectories(drive))
            {
                long rootId;
                if (long.TryParse(Path.GetFileName(root), out rootId))
                {
                    lists.Add(Describe(rootId, Files(root).Select(f => Describe(drive, f)).ToList()));
                }
            }

            return lists;
        }

        /// <summary>
        /// ファイル 1 件の一覧（コマンドの結果）
        /// </summary>
        public static List<OLYDDataList> ListOf(long rootId, string file)
        {
            return new List<OLYDDataList> { Describe(rootId, new List<OLYDData> { Describe(Drive(), file) }) };
        }

        /// <summary>
        /// ルートとファイル ID からファイルのパスを探します。
        /// </summary>
        public static string Find(long rootId, long fileId)
        {
            var drive = Drive();
            var root = Path.Combine(drive, rootId.ToString());
            var file = Directory.Exists(root) ? Files(root).FirstOrDefault(f => IdOf(RelativePath(drive, f)) == fileId) : null;
            if (file == null)
            {
                throw new YDRenkeiException(72020, "ドライブにファイルがありません。");
            }

            return file;
        }

        /// <summary>
        /// ドライブのフォルダ。なければ 72010（サーバーに接続できない）。
        /// </summary>
        public static string Drive()
        {
            var drive = Folder;
            if (drive == null)
            {
                throw new YDRenkeiException(72010, "ドライブサーバーに接続できません。");
            }

            return drive;
        }

        /// <summary>
        /// フォルダの下のパス（ドライブとキャッシュは同じ並び）
        /// </summary>
        public static string RelativePath(string folder, string path)
        {
            return path.Substring(folder.Length).TrimStart(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
        }

        /// <summary>
        /// ドライブの下のパスから作る ID
        /// </summary>
        public static long IdOf(string relativePath)
        {
            using (var md5 = MD5.Create())
            {
                var hash = md5.ComputeHash(Encoding.UTF8.GetBytes(relativePath.Replace('\\', '/')));
                return BitConverter.ToInt64(hash, 0) & long.MaxValue;
            }
        }

        private static string Folder
        {
            get
            {
                using (var key = Registry.CurrentUser.OpenSubKey(SettingKey))
                {
                    var folder = key == null ? null : key.GetValue("Folder") as string;
                    return folder != null && Directory.Exists(folder) ? folder : null;
                }
            }
        }

        private static IEnumerable<string> Files(string root)
        {
            return Directory.GetDirectories(root).SelectMany(Directory.GetFiles).OrderBy(f => f, StringComparer.Ordinal);
        }

        private static OLYDDataList Describe(long rootId, List<OLYDData> files)
        {
            return new OLYDDataList
            {
                BusinessGroupId = rootId.ToString(),
                BusinessGroupName = rootId.ToString(),
                Kind = rootId == 0 ? DataKind.ObtatoDriveOwn : DataKind.ObtatoDriveCommon,
                OLYDData = files,
            };
        }

        private static OLYDData Describe(string drive, string file)
        {
            return new OLYDData
            {
                FileId = IdOf(RelativePath(drive, file)).ToString(),
                FileName = Path.GetFileName(file),
                Location = Path.GetFileName(Path.GetDirectoryName(file)),
                CommitDateTime = File.GetLastWriteTime(file),
            };
        }
    }
}
