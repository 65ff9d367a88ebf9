/*
 * Measures the time between Start and End from UTC timestamps and exposes it as a packed number
 * for logging.
 */
using System;

namespace Obtato.MessageCenter.Client.Ymc.OpeLog
{
    /// <summary>
    /// クライアント起動から サーバ通信完了までの 連携時間を測定
    /// </summary>
    internal class Timer
    {
        #region Constructor

        /// <summary>
        /// 初期化
        /// </summary>
        public Timer()
        {
        }
        #endregion

        #region Property

        /// <summary>
        /// スタート時間
        /// </summary>
        public DateTimeOffset? StartTime { get; private set; }
        /// <summary>
        /// エンド時間
        /// </summary>
        public DateTimeOffset? EndTime { get; private set; }

        /// <summary>
        /// 経過時間
        /// </summary>
        public double? TimeSpanDouble { get; private set; }

        #endregion

        #region Function

        /// <summary>
        /// スタート時間取得
        /// </summary>
        public void Start()
        {
            // UTC keeps daylight-saving offset changes out of the span; restarting also clears any
            // earlier end time and result.
            this.StartTime = DateTimeOffset.UtcNow;
            this.EndTime = null;
            this.TimeSpanDouble = null;
        }

        /// <summary>
        /// 経過時間取得
        /// </summary>
        public void End()
        {
            this.EndTime = DateTimeOffset.UtcNow;
            // Without a Start the end time is recorded but TimeSpanDouble stays as it was.
            if (this.StartTime.HasValue)
            {
                var ts = this.EndTime.Value - this.StartTime.Value;
                // The span is packed into decimal fields rather than totalled: 1 min 2 s 345 ms
                // gives 100000 + 2000 + 345 = 102345, and whole days are not included.
                this.TimeSpanDouble = ts.Hours * 10000000d + ts.Minutes * 100000d + ts.Seconds * 1000 + ts.Milliseconds;
            }
        }
        #endregion
    }
}
