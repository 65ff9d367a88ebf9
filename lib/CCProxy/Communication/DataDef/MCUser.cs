/*
 * Checks whether a registration file exists at a fixed path under the user's roaming application
 * data folder.
 */
namespace Obtato.CommonApp.CCProxy.Communication.DataDef
{
    using System;
    using System.IO;

    /// <summary>
    /// メッセージセンターのユーザー登録（登録済みならユーザーのアプリケーションデータにファイルがある）
    /// </summary>
    public class MCUser
    {
        /// <summary>
        /// ユーザーファイルのパス
        /// </summary>
        public static string FileName
        {
            // The path is rebuilt on every access, and Exists only tests whether the file is
            // present, not what it contains.
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Obtato", "CommonApp", "MCUser.dat"); }
        }

        /// <summary>
        /// ユーザーファイルがあるかどうか
        /// </summary>
        public static bool Exists()
        {
            return File.Exists(FileName);
        }
    }
}
