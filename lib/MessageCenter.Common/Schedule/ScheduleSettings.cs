/*
 * Holds a run interval and the last run time, decides whether a run is due, and saves itself as
 * XML with the data contract serializer. The default last run time is the earliest UTC value, so
 * for any ordinary interval a fresh instance is due at once.
 */
using System;
using System.IO;
using System.Runtime.Serialization;

namespace Obtato.MessageCenter.Common.Schedule
{
    /// <summary>
    /// 定期実行のスケジュール設定（実行間隔と前回実行日時）。XML ファイルに保存する。
    /// </summary>
    [DataContract]
    public class ScheduleSettings
    {
        /// <summary>
        /// 実行間隔
        /// </summary>
        [DataMember]
        public TimeSpan Interval { get; set; }

        /// <summary>
        /// 前回実行日時（UTC）
        /// </summary>
        [DataMember]
        public DateTime LastAccessDateTime { get; set; } = DateTime.SpecifyKind(DateTime.MinValue, DateTimeKind.Utc);

        /// <summary>
        /// 保存したスケジュール設定を読み込む。
        /// </summary>
        public static ScheduleSettings OpenFromFile(string path)
        {
            using (FileStream stream = File.OpenRead(path))
            {
                // The serializer runs no constructor or initializer, so a file without
                // LastAccessDateTime yields DateTime's default value.
                return (ScheduleSettings)new DataContractSerializer(typeof(ScheduleSettings)).ReadObject(stream);
            }
        }

        /// <summary>
        /// 前回実行日時から実行間隔が過ぎていれば true。
        /// </summary>
        public bool IsScheduledTime(DateTime utcNow)
        {
            // Example: a last run at 10:00 with a 6-hour interval is due at 16:00 or later; Kind
            // is not compared, so both times should be UTC.
            return utcNow >= LastAccessDateTime + Interval;
        }

        /// <summary>
        /// utcNow を前回実行日時としてファイルに保存する。
        /// </summary>
        public void SaveToFile(string path, DateTime utcNow)
        {
            // The time in memory changes before the write, even if the write then throws.
            LastAccessDateTime = utcNow;
            using (FileStream stream = File.Create(path))
            {
                new DataContractSerializer(typeof(ScheduleSettings)).WriteObject(stream, this);
            }
        }
    }
}
