/*
 * Adapts calls that carry a main and sub code as two integers to the shared Logger, and holds the
 * code pair that the Logger receives. Each LoggerExtRef method wraps the two integers in a new
 * MaintenanceCode and forwards the message and optional exception to the Logger.Instance method of
 * the same level.
 */
namespace Obtato.MessageCenter.Client.Log
{
    using System;

    /// <summary>
    /// Every call allocates a fresh MaintenanceCode. A subCode of 0 makes the code print as the
    /// main code alone.
    /// </summary>
    internal static class LoggerExtRef
    {
        public static void Info(int mainCode, int subCode, string message, Exception ex = null)
        {
            Logger.Instance.Info(new MaintenanceCode(mainCode, subCode), message, ex);
        }

        public static void Fatal(int mainCode, int subCode, string message, Exception ex = null)
        {
            Logger.Instance.Fatal(new MaintenanceCode(mainCode, subCode), message, ex);
        }

        public static void Error(int mainCode, int subCode, string message, Exception ex = null)
        {
            Logger.Instance.Error(new MaintenanceCode(mainCode, subCode), message, ex);
        }

        public static void Warn(int mainCode, int subCode, string message, Exception ex = null)
        {
            Logger.Instance.Warn(new MaintenanceCode(mainCode, subCode), message, ex);
        }

        public static void Debug(int mainCode, int subCode, string message, Exception ex = null)
        {
            Logger.Instance.Debug(new MaintenanceCode(mainCode, subCode), message, ex);
        }
    }

    /// <summary>
    /// メンテナンスコードを扱うクラス
    /// </summary>
    internal class MaintenanceCode
    {
        /// <summary>
        /// Shared instance with MainCode 0 and SubCode 0, so its ToString gives "0".
        /// </summary>
        public static MaintenanceCode Empty
        {
            get
            {
                return _empty;
            }
        }
        public int MainCode
        {
            get;
            private set;
        }
        public int SubCode
        {
            get;
            private set;
        }
        /// <summary>
        /// SubCode stays at its default of 0 here, so ToString prints only the main code.
        /// </summary>
        public MaintenanceCode(int mainCode)
        {
            this.MainCode = mainCode;
        }
        public MaintenanceCode(int mainCode, int subCode)
        {
            this.MainCode = mainCode;
            this.SubCode = subCode;
        }
        /// <summary>
        /// The sub code is dropped when it is 0. For example, (12, 0) gives "12" and (12, 3) gives
        /// "12-3".
        /// </summary>
        public override string ToString()
        {
            if (this.SubCode == 0)
            {
                return this.MainCode.ToString();
            }
            return string.Format("{0}-{1}", MainCode, SubCode);
        }
        private static readonly MaintenanceCode _empty = new MaintenanceCode(0);
    }
}
