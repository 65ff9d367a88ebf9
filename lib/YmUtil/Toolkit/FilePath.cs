/*
 * Builds two Obtato folder paths, one under the machine-wide application data folder and one under
 * the per-user one. Only the per-user folder is created on disk. CreateDirectory does nothing when
 * the folder already exists, so every call returns a folder that exists.
 */
using System;
using System.IO;

namespace Obtato.YmUtil.Toolkit
{
    /// <summary>
    /// Obtato 製品が使うフォルダのパスを返します。
    /// </summary>
    public static class FilePath
    {
        /// <summary>サポート情報フォルダ(共通アプリケーションデータ\Obtato\Support)</summary>
        public static string GetObtatoSupportDirectory()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Obtato", "Support");
        }

        /// <summary>ユーザーのアプリケーションデータ\Obtato\&lt;name&gt; フォルダ(なければ作成)</summary>
        public static string GetObtatoAppDataDir(string name)
        {
            string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Obtato", name);
            Directory.CreateDirectory(dir);
            return dir;
        }
    }
}
