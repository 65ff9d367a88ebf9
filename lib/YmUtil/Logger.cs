/*
 * The suite's file log. Every program writes its entries, each with a level and a maintenance
 * code, to "<program>.log" in the SystemLog folder under the user's documents, the folder that the
 * log-file cleaner keeps tidy. A failure to write is dropped, so logging never stops a program.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using Obtato.IxroTo.Log;

namespace Obtato.YmUtil
{
    /// <summary>
    /// ログ出力クラス
    /// </summary>
    public class Logger
    {
        /// <summary>
        /// Serializes appends among threads of this process only; it does not coordinate with other
        /// processes writing the same log file.
        /// </summary>
        private static readonly object writeLock = new object();

        /// <summary>
        /// ログファイルのパス（マイドキュメント\Obtato\SystemLog\プログラム名.log）
        /// </summary>
        public static string LogFilePath
        {
            get
            {
                Assembly entry = Assembly.GetEntryAssembly();
                // GetEntryAssembly can be null, for example in a process started from unmanaged
                // code, so the process name is used instead; an entry assembly named Sample writes
                // to Sample.log.
                string name = entry != null ? entry.GetName().Name : Process.GetCurrentProcess().ProcessName;
                return Path.Combine(Path.Combine(Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Obtato"), "SystemLog"), name + ".log");
            }
        }

        public void Info(MaintenanceCode mc, string message, Exception ex = null)
        {
            Write("INFO", mc, message, ex);
        }

        public void Warn(MaintenanceCode mc, string message, Exception ex = null)
        {
            Write("WARN", mc, message, ex);
        }

        public void Error(MaintenanceCode mc, string message, Exception ex = null)
        {
            Write("ERROR", mc, message, ex);
        }

        public void Fatal(MaintenanceCode mc, string message, Exception ex = null)
        {
            Write("FATAL", mc, message, ex);
        }

        public void Debug(string message)
        {
            // Passes a null code, which the format prints as empty brackets: "DEBUG [] message".
            Write("DEBUG", null, message, null);
        }

        public void Debug(MaintenanceCode mc, string message)
        {
            Write("DEBUG", mc, message, null);
        }

        /// <summary>
        /// 起動したプログラムのバージョンをログに出力する
        /// </summary>
        public void InfoVersionLog()
        {
            // Falls back to the assembly that called this method; when reached through
            // InfoVersionLog(path), that is this library's own assembly.
            Assembly entry = Assembly.GetEntryAssembly() ?? Assembly.GetCallingAssembly();
            Write("INFO", null, string.Format("{0} Version {1}", entry.GetName().Name, entry.GetName().Version), null);
        }

        /// <summary>
        /// 起動したプログラムと対象ファイルのバージョンをログに出力する
        /// </summary>
        /// <param name="path">対象ファイル（製品の実行ファイルなど）</param>
        public void InfoVersionLog(string path)
        {
            InfoVersionLog();
            // A missing file, or a file with no version resource, gives a null version, so the
            // entry ends in "Version " with nothing after it.
            string version = File.Exists(path) ? FileVersionInfo.GetVersionInfo(path).FileVersion : null;
            Write("INFO", null, string.Format("{0} Version {1}", path, version), null);
        }

        /// <summary>
        /// サーバーへのアクセスをログに出力する
        /// </summary>
        /// <param name="url">アクセス先</param>
        /// <param name="name">アクセスの名前</param>
        public void ServerAccessLog(string url, string name)
        {
            Write("INFO", null, string.Format("サーバーアクセス [{0}] {1}", name, url), null);
        }

        private static void Write(string level, MaintenanceCode mc, string message, Exception ex)
        {
            StringBuilder line = new StringBuilder();
            // Order: time to milliseconds, process ID in brackets, level, maintenance code in
            // brackets, message; the process ID separates lines from programs sharing one file.
            line.AppendFormat("{0:yyyy/MM/dd HH:mm:ss.fff} [{1}] {2} [{3}] {4}",
                DateTime.Now, Process.GetCurrentProcess().Id, level, mc, message);
            if (ex != null)
            {
                line.AppendLine().Append(ex);
            }
            // Every entry ends with a line break, so the next append starts on a new line.
            line.AppendLine();
            // Only IOException and UnauthorizedAccessException are swallowed; any other exception
            // still reaches the caller.
            try
            {
                lock (writeLock)
                {
                    string path = LogFilePath;
                    // Does nothing when the folder exists, so the first write creates the
                    // SystemLog folder and later writes only append.
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    File.AppendAllText(path, line.ToString(), Encoding.UTF8);
                }
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
        }
    }
}
