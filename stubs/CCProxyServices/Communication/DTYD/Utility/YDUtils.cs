// Stand-in for the maker's drive client (CCProxy DTYD): paths of the local drive cache
// (%LOCALAPPDATA%\Obtato\YD\<root>\<folder>\<file>).
namespace Obtato.CommonApp.CCProxy.Communication.DTYD.Utility
{
    using System;
    using System.IO;

    public static class YDUtils
    {
        public static string GetYDFolderPath()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Obtato", "YD");
        }

        public static string GetRootNameFromCachePath(string path, bool isFullPath)
        {
            return GetPart(path, isFullPath, 0);
        }

        public static string GetFolderNameFromCachePath(string path, bool isFullPath)
        {
            return GetPart(path, isFullPath, 1);
        }

        public static string GetFileNameFromCachePath(string path, bool isFullPath)
        {
            return Path.GetFileName(path);
        }

        private static string GetPart(string path, bool isFullPath, int index)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }

            string relative = path;
            string root = GetYDFolderPath();
            if (isFullPath && path.StartsWith(root, StringComparison.OrdinalIgnoreCase))
            {
                relative = path.Substring(root.Length);
            }

            var parts = relative.Split(new[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries);
            return index < parts.Length - 1 ? parts[index] : null;
        }
    }
}
