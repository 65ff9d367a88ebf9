/*
 * Process-wide single object holding this machine's network settings and the system-date error
 * state that the activation checks share.
 */
using System;

namespace Obtato.IxroTo.BizLogic.Client
{
    /// <summary>
    /// この端末の情報です。
    /// </summary>
    public class ClientInfo
    {
        /// <summary>
        /// Created during type initialization; with the private constructor it is the only
        /// instance.
        /// </summary>
        private static readonly ClientInfo instance = new ClientInfo();

        private ClientInfo()
        {
        }

        /// <summary>唯一のインスタンス</summary>
        public static ClientInfo Instance
        {
            get { return instance; }
        }

        /// <summary>ネットワーク設定</summary>
        public NetworkSettings NetworkSettings { get; private set; }

        /// <summary>システム日付が製品の最小日付より前かどうか</summary>
        public bool HasSystemDateError { get; private set; }

        /// <summary>システム日付が達していなければならない日付</summary>
        public DateTime? MinimumSystemDate { get; private set; }

        /// <summary>端末情報を読み込みます。</summary>
        public void Initialize()
        {
            // NetworkSettings stays null until this runs, so callers must call Initialize before
            // reading it.
            NetworkSettings = NetworkSettings.Load();
        }

        internal void SetSystemDateError(DateTime minimum)
        {
            HasSystemDateError = true;
            // Keeps the latest minimum across repeated errors: if two modules report different
            // minimums, the later date wins and stays.
            if (!MinimumSystemDate.HasValue || MinimumSystemDate.Value < minimum)
                MinimumSystemDate = minimum;
        }

        internal void ClearSystemDateError()
        {
            // MinimumSystemDate keeps its value and can still rise with later errors.
            HasSystemDateError = false;
        }
    }
}
