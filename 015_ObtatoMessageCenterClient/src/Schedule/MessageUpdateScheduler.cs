/*
 * Defines the message refresh scheduler, which builds and caches its settings once, with an
 * interval drawn at random and a start time of the current UTC time; no settings file is used.
 */
using System;

namespace Obtato.MessageCenter.Client.Schedule
{
    /// <summary>
    /// メッセージ更新スケジュールクラス
    /// </summary>
    class MessageUpdateScheduler : Common.Schedule.Scheduler
    {
        #region Property

        /// <summary>
        /// スケジュール情報を取得します
        /// </summary>
        protected override Common.Schedule.ScheduleSettings Settings
        {
            get
            {
                // Built only once, so the random interval stays fixed for the lifetime of this
                // instance.
                if (settings == null)
                {
                    settings = new Common.Schedule.ScheduleSettings();
                    settings = InitializeScheduleSettings(settings);
                }

                return settings;
            }
        }

        /// <summary>
        /// 設定を保存するファイル名を取得します
        /// </summary>
        protected override string SettingFileName
        {
            get { return null; }
        }

        #endregion
        #region Method

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MessageUpdateScheduler()
        {
        }

        /// <summary>
        /// 設定するスケジュール情報を初期化するメソッド
        /// </summary>
        /// <param name="settings">既定のスケジュール情報</param>
        protected override void InitializeScheduleSettingsOverride(ref Common.Schedule.ScheduleSettings settings)
        {
            //指定時刻にサーバアクセスが集中しないように、60~80分間隔に視聴間隔をホップさせます
            int wait = new Random(System.DateTime.Now.Millisecond).Next(0, 20) + 60;
            // Next(0, 20) returns 0 to 19, so the interval is 60 to 79 minutes; for example a draw
            // of 7 gives 67 minutes.
            settings.Interval = new TimeSpan(0, wait, 0);

            settings.LastAccessDateTime = DateTime.UtcNow;
        }

        #endregion
    }
}
