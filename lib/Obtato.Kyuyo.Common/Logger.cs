/*
 * Process-wide singleton that formats a timestamped line and hands it to Trace; through
 * CallerMemberName the compiler fills caller with the calling member's name.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace Obtato.Kyuyo.Common
{
    /// <summary>
    /// ログ出力 (System.Diagnostics.Trace へ。出力先は構成ファイルのリスナーで決める)
    /// </summary>
    public class Logger
    {
        private static readonly Logger instance = new Logger();

        public static Logger Instance
        {
            get { return instance; }
        }

        private Logger()
        {
        }

        public void Debug(string message, [CallerMemberName] string caller = "")
        {
            Write("DEBUG", caller, message);
        }

        public void Error(string message, Exception exception, [CallerMemberName] string caller = "")
        {
            // The exception goes on the next line via its ToString, which includes its type,
            // message and stack trace.
            Write("ERROR", caller, message + Environment.NewLine + exception);
        }

        private static void Write(string level, string caller, string message)
        {
            // Example: an error logged from Initialize gives the time to milliseconds, then
            // [ERROR] Initialize and the message.
            Trace.WriteLine(string.Format("{0:yyyy/MM/dd HH:mm:ss.fff} [{1}] {2} {3}", DateTime.Now, level, caller, message));
        }
    }
}
