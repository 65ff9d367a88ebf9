/*
 * Builds a path under the machine-wide application data folder and creates the folder.
 * CreateDirectory does nothing when it exists, so repeated calls return the same path.
 */
namespace Obtato.MessageCenter.Common
{
    using System;
    using System.IO;

    /// <summary>
    /// 共通データフォルダ（ProgramData\Obtato）
    /// </summary>
    public static class ObtatoCommonDirectory
    {
        /// <summary>
        /// 共通データフォルダの下にサブフォルダを作成し、そのパスを返します。
        /// </summary>
        public static string CreateSubDirectory(string name)
        {
            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Obtato", name);
            Directory.CreateDirectory(path);
            return path;
        }
    }
}
