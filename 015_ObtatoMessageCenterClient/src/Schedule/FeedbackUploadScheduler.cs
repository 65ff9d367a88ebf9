/*
 * Defines the scheduler for feedback uploads. It builds its schedule settings once, with a
 * 10-second interval starting from the current UTC time, and keeps no settings file. It also
 * carries two pieces of caller-owned state, an error dialog flag and the last execution time,
 * which initialization and ClearLastExecuteTime reset to their defaults.
 */
using System;
using Obtato.MessageCenter.Common.Schedule;

namespace Obtato.MessageCenter.Client.Schedule
{
    /// <summary>
    /// フィードバックアップスケジュールクラス
    /// </summary>
    class FeedbackUploadScheduler : Scheduler
    {
        #region Field

        /// <summary>
        /// エラーダイアログ警鐘フラグ
        /// </summary>
        private bool dispErrorFlg;

        #endregion

        #region Property

        /// <summary>
        /// スケジュール情報
        /// </summary>
        protected override ScheduleSettings Settings
        {
            get
            {
                // Settings are created on first read and cached in the inherited field, so later
                // reads return the same object.
                if (settings == null)
                {
                    settings = new ScheduleSettings();
                    settings = InitializeScheduleSettings(settings);
                }
                return settings;
            }
        }

        /// <summary>
        /// 設定ファイル名(レジストリに保存するので不要)
        /// </summary>
        protected override string SettingFileName
        {
            get { return null; }
        }

        /// <summary>
        /// エラーダイアログ警鐘フラグ
        /// </summary>
        public bool DispErrorFlg
        {
            get { return dispErrorFlg; }
            set { dispErrorFlg = value; }
        }

        /// <summary>
        /// 最終実行日時
        /// </summary>
        /// <remarks>キックのたびに日付が変わるか否か判定します</remarks>
        public DateTime LastExecuteTime { get; set; }

        #endregion

        #region Method

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public FeedbackUploadScheduler()
        {
        }

        /// <summary>
        /// 設定するスケジュール情報の初期化メソッド
        /// </summary>
        /// <param name="settings">既定のスケジュール情報</param>
        protected override void InitializeScheduleSettingsOverride(ref ScheduleSettings settings)
        {
            // A fixed interval of 10 seconds, unlike the randomized interval of the message
            // refresh schedule.
            settings.Interval = new TimeSpan(0, 0, 10);
            settings.LastAccessDateTime = DateTime.UtcNow;
            // Set to default(DateTime), the same value ClearLastExecuteTime uses, so both paths
            // leave the scheduler in one start state.
            LastExecuteTime = new DateTime();
            dispErrorFlg = false;
        }

        /// <summary>
        /// 最終実行日時をクリアする
        /// </summary>
        public void ClearLastExecuteTime()
        {
            LastExecuteTime = new DateTime();
        }

        #endregion
    }
}
