namespace Obtato.MessageCenter.Common.Schedule
{
    using System;
    using System.IO;
    using System.Xml.Serialization;

    /// <summary>
    /// スケジュール設定（実行間隔と最終実行日時）
    /// </summary>
    public class ScheduleSettings
    {
        /// <summary>
        /// 実行間隔
        /// </summary>
        [XmlIgnore]
        public TimeSpan Interval { get; set; }

        /// <summary>
        /// 実行間隔（保存用、ティック数）
        /// </summary>
        public long IntervalTicks
        {
            get { return this.Interval.Ticks; }
            set { this.Interval = new TimeSpan(value); }
        }

        /// <summary>
        /// 最終実行日時（UTC）
        /// </summary>
        public DateTime LastAccessDateTime { get; set; }

        /// <summary>
        /// ファイルから設定を読み込みます。
        /// </summary>
        public static ScheduleSettings OpenFromFile(string path)
        {
            using (var stream = File.OpenRead(path))
            {
                return (ScheduleSettings)new XmlSerializer(typeof(ScheduleSettings)).Deserialize(stream);
            }
        }

        /// <summary>
        /// 実行日時に達しているかどうか。
        /// </summary>
        public bool IsScheduledTime(DateTime utcNow)
        {
            return utcNow >= this.LastAccessDateTime + this.Interval;
        }

        /// <summary>
        /// 実行日時を記録してファイルへ保存します。
        /// </summary>
        public void SaveToFile(string path, DateTime utcNow)
        {
            this.LastAccessDateTime = utcNow;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (var stream = File.Create(path))
            {
                new XmlSerializer(typeof(ScheduleSettings)).Serialize(stream, this);
            }
        }
    }
}
