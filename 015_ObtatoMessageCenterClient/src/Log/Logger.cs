/*
 * Writes the message center's log through one log4net logger named "MessageCenter" in this
 * assembly's repository. Callers share Instance and use one method per level, and all but one of
 * those methods prefix the text with the maintenance code in brackets.
 */
namespace Obtato.MessageCenter.Client.Log
{
    using System;
    using System.Reflection;
    using log4net;

    /// <summary>
    /// メッセージセンターのログ（埋め込みのログ設定で書く）
    /// </summary>
    internal class Logger : ConfiguredLogger
    {
        private static readonly Logger instance = new Logger();

        private readonly log4net.ILog log;

        private Logger()
        {
            // Passing the executing assembly makes log4net take the logger from the repository
            // tied to this assembly rather than from the default repository.
            this.log = LogManager.GetLogger(Assembly.GetExecutingAssembly(), "MessageCenter");
        }

        public static Logger Instance
        {
            get { return instance; }
        }

        public void Debug(MaintenanceCode code, string message, Exception ex = null)
        {
            this.log.Debug(Format(code, message), ex);
        }

        public void Info(MaintenanceCode code, string message, Exception ex = null)
        {
            this.log.Info(Format(code, message), ex);
        }

        /// <summary>
        /// The only overload without a code, so its message is written unprefixed, and the
        /// exception argument has no default.
        /// </summary>
        public void Info(string message, Exception ex)
        {
            this.log.Info(message, ex);
        }

        public void Warn(MaintenanceCode code, string message, Exception ex = null)
        {
            this.log.Warn(Format(code, message), ex);
        }

        public void Error(MaintenanceCode code, string message, Exception ex = null)
        {
            this.log.Error(Format(code, message), ex);
        }

        public void Fatal(MaintenanceCode code, string message, Exception ex = null)
        {
            this.log.Fatal(Format(code, message), ex);
        }

        private static string Format(MaintenanceCode code, string message)
        {
            // The output is the code's string form in brackets, then one space, then the message
            // unchanged.
            return string.Format("[{0}] {1}", code, message);
        }
    }
}
