/*
 * Decides whether a cleanup run is due and records when it ran. Initialize reads the interval from
 * the settings, then loads the saved schedule XML from the roaming application data folder or
 * starts a new one, and in both cases overwrites its interval. IsExecutable asks that schedule
 * about the current UTC time. End saves it with the current UTC time, so the next run is measured
 * from there.
 */
using System;
using System.IO;
using Obtato.MessageCenter.Common.Schedule;
using Obtato.LogFileCleaner.Properties;

namespace Obtato.LogFileCleaner
{
    class executionManager
    {
        private string conInterval = "";
        private bool conSetInterval = false;
        private TimeSpan wkconInterval;
        /// <summary>
        /// Computed once, when the type is first used; computing it also creates the folder, so the
        /// later File.Exists checks only test for the file itself.
        /// </summary>
        private static readonly string FileName = GetScheduleSettingFileName();
        private ScheduleSettings settings;
        public executionManager()
        {
        }
        public void Initialize()
        {
            try
            {
                conInterval = Settings.Default.LogFileCleanerInterval;
                // "0,0,0,0"は実行しないために設置されている
                if (conInterval != "0,0,0,0")
                {
                    string[] interval = conInterval.Split(',');
                    if (interval.Length == 4)
                    {
                        // The four parts go to TimeSpan's days, hours, minutes and seconds, so
                        // "1,12,0,0" gives 1 day 12 hours. A part that isn't an integer throws
                        // into the catch below, which leaves conSetInterval false.
                        wkconInterval = new TimeSpan(int.Parse(interval[0]), int.Parse(interval[1]), int.Parse(interval[2]), int.Parse(interval[3]));
                        conSetInterval = true;
                    }
                }
            }
            catch
            {
                conSetInterval = false;
            }

            try
            {
                if (File.Exists(FileName))
                    settings = ScheduleSettings.OpenFromFile(FileName);
                else
                    settings = new ScheduleSettings();
            }
            catch { }
            finally
            {
                if (settings == null)
                    settings = new ScheduleSettings();

                // Runs even when loading failed or threw, so the interval from the settings always
                // replaces any interval stored in the file.
                InitializeScheduleSettings(ref settings);
            }
        }

        private static string GetScheduleSettingFileName()
        {
            string UserDataPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
            UserDataPath += @"\Obtato\MessageCenter";
            if (!Directory.Exists(UserDataPath))
                Directory.CreateDirectory(UserDataPath);

            return Path.Combine(UserDataPath, "YmLogFileCleanerSchedule.xml");
        }

        protected void InitializeScheduleSettings(ref ScheduleSettings settings)
        {
            TimeSpan interval;
            if (conSetInterval) {
                interval = wkconInterval;
            }
            else { 
                // Default of 30 days, used whenever conSetInterval is false.
                interval = new TimeSpan(30, 0, 0, 0);
            }
            settings.Interval = interval;
        }

        public bool IsExecutable()
        {
            if (File.Exists(FileName))
                return settings.IsScheduledTime(DateTime.UtcNow);
            else
                return true;
        }

        public void End()
        {
            try
            {
                settings.SaveToFile(FileName, DateTime.UtcNow);
            }
            catch { }
        }
    }
}
