/*
 * Writes fixed-shape operation-log records through one shared IxroTo OperationLogger, one record
 * per call. Each public method writes a LogID that tells the record kinds apart, adds its own
 * fields, then flushes. Connection timing needs two calls in order: StartCenterConnect starts a
 * Timer, and CompleteCenterConnect later stops it and writes the elapsed value together with the
 * product IDs.
 */
using System.Linq;

namespace Obtato.MessageCenter.Client.Ymc.OpeLog
{
    /// <summary>
    /// 操作ログ記録クラス
    /// </summary>
    internal sealed class OpeLogger
    {
        #region Variables

        private static OpeLogger instance;
        private global::Obtato.IxroTo.OpeLog.OperationLogger opeLogger;

        #endregion

        #region Property

        /// <summary>
        /// MCコンストラクタ
        /// </summary>
        public static OpeLogger Instance
        {
            get
            {
                // Created on first access and then reused, so every caller shares one underlying
                // logger and one CenterConnectTime.
                if (instance == null)
                {
                    instance = new OpeLogger();
                }
                return instance;
            }
        }

        private OpeLogger()
        {
            opeLogger = new global::Obtato.IxroTo.OpeLog.OperationLogger();
            // Runs once, before any record is written, because the instance is only ever built
            // here.
            opeLogger.SetProductType(8u, 1);
        }

        /// <summary>
        /// 操作ログ記録クラス測定時間タイマインスタンス
        /// </summary>
        internal Timer CenterConnectTime { get; private set; }

        #endregion

        #region Function

        /// <summary>
        /// user exec 起動ログ
        /// </summary>
        public void StartupUserExec()
        {
            opeLogger.WriteOpeLogDouble("LogID", 1);
            opeLogger.FlushOpeLog();
        }

        /// <summary>
        /// ボタンを押して ログ
        /// </summary>
        public void RefreshButtonClick()
        {
            opeLogger.WriteOpeLogDouble("LogID", 2);
            opeLogger.FlushOpeLog();
        }

        /// <summary>
        /// <para>表示ウィンド：表示 ログ</para> 
        /// <para>config 呼び出したログ</para>
        /// </summary>
        public void ViewConfigDialog()
        {
            opeLogger.WriteOpeLogDouble("LogID", 3);
            opeLogger.FlushOpeLog();
        }

        /// <summary>
        /// 当社製品起動ログ 
        /// </summary>
        /// <param name="productID"></param>
        /// <param name="type"></param>
        public void LaunchObtatoProduct(int productID, LaunchProductType type)
        {
            opeLogger.WriteOpeLogDouble("LogID", 4);
            opeLogger.WriteOpeLogDouble("ProductID", productID);
            opeLogger.WriteOpeLogDouble("LaunchMenu", (int)type);
            opeLogger.FlushOpeLog();
        }

        /// <summary>
        /// サーバ送信格納用MCクライアント起動から MMC連携処理完了までの 連携時間
        /// </summary>
        public void StartCenterConnect()
        {
            // Each call replaces the previous timer, so only the most recent start is measured.
            CenterConnectTime = new Timer();
            CenterConnectTime.Start();
        }

        /// <summary>
        /// サーバへ記録MMC連携処理完了の ログ
        /// </summary>
        /// <param name="productID"></param>
        public void CompleteCenterConnect(int[] productID)
        {
            // Without a prior StartCenterConnect nothing is logged; the timer is not cleared
            // afterwards, so a repeat call logs again, measured from the same start.
            if (CenterConnectTime != null)
            {
                CenterConnectTime.End();

                // Product IDs are widened to doubles to match WriteOpeLogDoubleArray, e.g. {3, 7}
                // becomes {3.0, 7.0}.
                var enpty = productID.Select(i => (double)i).ToArray();

                opeLogger.WriteOpeLogDouble("LogID", 5);
                opeLogger.WriteOpeLogDoubleArray("ProductID", enpty);

                if (CenterConnectTime.TimeSpanDouble.HasValue)
                {
                    opeLogger.WriteOpeLogDouble("Time", CenterConnectTime.TimeSpanDouble.Value);
                }
                else
                {
                    // When End found no start time the Time field is still written, as a null
                    // string, so the record keeps the same set of fields.
                    opeLogger.WriteOpeLogString("Time", null);
                }

                opeLogger.FlushOpeLog();
            }
        }

        #endregion
    }
}
