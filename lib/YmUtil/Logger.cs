using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using Obtato.IxroTo.Log;

namespace Obtato.YmUtil
{
    /// <summary>
    /// マイドキュメント\Obtato\SystemLog\&lt;プロセス名&gt;.log に追記するログ出力クラスです。
    /// 書き込みに失敗してもアプリケーションの処理は止めません。
    /// </summary>
    public class Logger
    {
        private static readonly object sync = new object();

        /// <summary>ログファイルのパス</summary>
        public static string LogFilePath
        {
            get
            {
                string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Obtato", "SystemLog");
                return Path.Combine(dir, Process.GetCurrentProcess().ProcessName + ".log");
            }
        }

        public void Info(MaintenanceCode code, string message) { Write("INFO", code, message, null); }
        public void Info(MaintenanceCode code, string message, Exception ex) { Write("INFO", code, message, ex); }
        public void Warn(MaintenanceCode code, string message) { Write("WARN", code, message, null); }
        public void Warn(MaintenanceCode code, string message, Exception ex) { Write("WARN", code, message, ex); }
        public void Error(MaintenanceCode code, string message) { Write("ERROR", code, message, null); }
        public void Error(MaintenanceCode code, string message, Exception ex) { Write("ERROR", code, message, ex); }
        public void Fatal(MaintenanceCode code, string message) { Write("FATAL", code, message, null); }
        public void Fatal(MaintenanceCode code, string message, Exception ex) { Write("FATAL", code, message, ex); }
        public void Debug(string message) { Write("DEBUG", null, message, null); }
        public void Debug(MaintenanceCode code, string message) { Write("DEBUG", code, message, null); }

        /// <summary>起動したアセンブリのバージョンを出力します。</summary>
        public void InfoVersionLog()
        {
            Assembly asm = Assembly.GetEntryAssembly() ?? Assembly.GetCallingAssembly();
            InfoVersionLog(asm.GetName().Name);
        }

        /// <summary>指定した名前で起動したアセンブリのバージョンを出力します。</summary>
        public void InfoVersionLog(string name)
        {
            Assembly asm = Assembly.GetEntryAssembly() ?? Assembly.GetCallingAssembly();
            Write("INFO", null, string.Format("{0} Version {1}", name, asm.GetName().Version), null);
        }

        /// <summary>サーバーへのアクセスを出力します。</summary>
        public void ServerAccessLog(string url, string name)
        {
            Write("INFO", null, string.Format("サーバーアクセス [{0}] {1}", name, url), null);
        }

        private static void Write(string level, MaintenanceCode code, string message, Exception ex)
        {
            var line = new StringBuilder();
            line.AppendFormat("{0:yyyy/MM/dd HH:mm:ss.fff} [{1}] {2} ", DateTime.Now, level, code);
            line.Append(message);
            if (ex != null)
                line.AppendLine().Append(ex);
            try
            {
                lock (sync)
                {
                    string path = LogFilePath;
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    File.AppendAllText(path, line.ToString() + Environment.NewLine, Encoding.UTF8);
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
