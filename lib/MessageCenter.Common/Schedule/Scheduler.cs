/*
 * Base for jobs that run on an interval. Derived classes supply the settings and an optional file
 * name. Callers ask IsScheduledTime, run the job, and then call UpdateLastAccessDateTime to record
 * the run.
 */
namespace Obtato.MessageCenter.Common.Schedule
{
    using System;

    /// <summary>
    /// スケジュール設定に従って処理の実行時期を判定する基底クラス
    /// </summary>
    public abstract class Scheduler
    {
        /// <summary>
        /// スケジュール設定
        /// </summary>
        protected ScheduleSettings settings;

        /// <summary>
        /// スケジュール設定
        /// </summary>
        protected abstract ScheduleSettings Settings { get; }

        /// <summary>
        /// 設定ファイル名（null の場合は保存しない）
        /// </summary>
        protected abstract string SettingFileName { get; }

        /// <summary>
        /// 実行時期に達しているかどうか。
        /// </summary>
        public bool IsScheduledTime()
        {
            return this.Settings.IsScheduledTime(DateTime.UtcNow);
        }

        /// <summary>
        /// 実行したことを記録します。
        /// </summary>
        public void UpdateLastAccessDateTime()
        {
            // Without a file name the run time lives only in memory and is gone when the process
            // ends.
            if (string.IsNullOrEmpty(this.SettingFileName))
            {
                this.Settings.LastAccessDateTime = DateTime.UtcNow;
            }
            else
            {
                this.Settings.SaveToFile(this.SettingFileName, DateTime.UtcNow);
            }
        }

        /// <summary>
        /// スケジュール設定を初期化します。
        /// </summary>
        protected ScheduleSettings InitializeScheduleSettings(ScheduleSettings settings)
        {
            // The settings go by reference, so the override may replace the object outright; the
            // caller receives whatever it leaves.
            this.InitializeScheduleSettingsOverride(ref settings);
            return settings;
        }

        /// <summary>
        /// 派生クラスごとのスケジュール設定の初期化。
        /// </summary>
        protected abstract void InitializeScheduleSettingsOverride(ref ScheduleSettings settings);
    }
}
