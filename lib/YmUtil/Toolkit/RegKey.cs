/*
 * Reads and writes HKLM registry values named by one path string: the first segment is the root,
 * the last is the value name and the segments between form the subkey. Split parses the path for
 * both reads and writes. Reads return null when the key or value is missing, and writes create the
 * key and return false when access is refused.
 */
using System;
using Microsoft.Win32;

namespace Obtato.YmUtil.Toolkit
{
    /// <summary>
    /// "HKLM\Software\...\値の名前" の形のパスでレジストリの値を読み書きします。
    /// </summary>
    public static class RegKey
    {
        /// <summary>文字列の値を読みます。キーか値がなければ null を返します。</summary>
        public static string ReadString(string path)
        {
            string keyPath, name;
            RegistryKey root = Split(path, out keyPath, out name);
            using (RegistryKey key = root.OpenSubKey(keyPath))
            {
                object value = key == null ? null : key.GetValue(name);
                // Non-string values are converted with ToString, so a DWORD 5 reads back as "5".
                return value == null ? null : value.ToString();
            }
        }

        /// <summary>文字列の値を書きます。</summary>
        public static bool WriteString(string path, string value)
        {
            return Write(path, value, RegistryValueKind.String);
        }

        /// <summary>DWORD の値を書きます。</summary>
        public static bool WriteDWord(string path, int value)
        {
            return Write(path, value, RegistryValueKind.DWord);
        }

        private static bool Write(string path, object value, RegistryValueKind kind)
        {
            string keyPath, name;
            // Split runs outside the try, so an unknown root raises ArgumentException instead of
            // returning false.
            RegistryKey root = Split(path, out keyPath, out name);
            try
            {
                using (RegistryKey key = root.CreateSubKey(keyPath))
                {
                    key.SetValue(name, value, kind);
                }
                return true;
            }
            catch (UnauthorizedAccessException)
            {
                // Only these two access failures map to false; any other exception propagates.
                return false;
            }
            catch (System.Security.SecurityException)
            {
                return false;
            }
        }

        private static RegistryKey Split(string path, out string keyPath, out string name)
        {
            string normalized = path.Replace('/', '\\');
            int first = normalized.IndexOf('\\');
            int last = normalized.LastIndexOf('\\');
            // Example: "HKLM/Software/Obtato/Ver" becomes keyPath "Software\Obtato" and name
            // "Ver". The root check ignores case, and the path needs at least two separators or
            // these Substring calls throw.
            keyPath = normalized.Substring(first + 1, last - first - 1);
            name = normalized.Substring(last + 1);
            if (normalized.Substring(0, first).ToUpperInvariant() != "HKLM")
            {
                throw new ArgumentException("不明なルートキーです。", "path");
            }
            return Registry.LocalMachine;
        }
    }
}
