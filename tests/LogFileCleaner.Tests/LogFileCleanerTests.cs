/*
 * Runs LogFileCleaner.exe under mono as a separate process with HOME set to a temporary folder, so
 * its SystemLog and schedule paths land there. Make seeds files there, either dated three years
 * back or left at today. The tests then check which files and folders survive a run.
 * ScheduleSettings is also tested directly for saving, reopening and deciding when a run is due.
 * xunit makes a new instance per test, so each test gets its own home, and Dispose deletes it.
 */
using System;
using System.Diagnostics;
using System.IO;
using Obtato.MessageCenter.Common.Schedule;
using Xunit;

namespace LogFileCleaner.Tests
{
    public class LogFileCleanerTests : IDisposable
    {
        private readonly string home = Path.Combine(Path.GetTempPath(), "lfc-" + Guid.NewGuid().ToString("N"));
        private string Log(string relative) => Path.Combine(home, "Obtato", "SystemLog", relative);

        public void Dispose()
        {
            if (Directory.Exists(home)) Directory.Delete(home, true);
        }

        private string Make(string relative, string text, bool old)
        {
            string path = Log(relative);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            // Three years back makes the file count as old; without this its write time is now.
            if (old) File.SetLastWriteTime(path, DateTime.Today.AddYears(-3));
            return path;
        }

        // The program as it is started: its own process, with the user's folders under a temporary home.
        private void RunProgram()
        {
            var info = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LogFileCleaner.exe") + "\"")
            {
                UseShellExecute = false,
            };
            // mono resolves the user's folders from HOME, which the .config schedule path checked
            // below shows.
            info.EnvironmentVariables["HOME"] = home;
            // MONO_IOMAP=all lets mono ignore case and backslash differences in paths.
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (Process process = Process.Start(info))
            {
                // Fails if the program has not finished within 60 seconds or exits with a nonzero
                // code.
                Assert.True(process.WaitForExit(60000));
                Assert.Equal(0, process.ExitCode);
            }
        }

        [Fact]
        public void CleansOldZeroLengthAndEmptyThenWaitsForTheInterval()
        {
            // Old .log and .zip files are expected to go, while a new .log, an old .dat and the
            // excluded folder's file stay. The zero-length file goes even though it is new, and
            // folders left empty are removed.
            string oldLog = Make(@"A/old.log", "x", true);
            string oldZip = Make(@"A/B/old.zip", "x", true);
            string newLog = Make(@"A/new.log", "x", false);
            string oldOther = Make(@"A/old.dat", "x", true);
            string zero = Make(@"C/zero.dat", "", false);
            string excluded = Make(@"Common/YmDownloadMgr/old.log", "x", true);
            Directory.CreateDirectory(Log("Empty"));

            RunProgram();

            Assert.False(File.Exists(oldLog));
            Assert.False(File.Exists(oldZip));
            Assert.False(File.Exists(zero));
            Assert.False(Directory.Exists(Log("C")));
            Assert.False(Directory.Exists(Log("Empty")));
            Assert.False(Directory.Exists(Log("A/B")));
            Assert.True(File.Exists(newLog));
            Assert.True(File.Exists(oldOther));
            Assert.True(File.Exists(excluded));
            string schedule = Path.Combine(home, ".config", "Obtato", "MessageCenter", "YmLogFileCleanerSchedule.xml");
            Assert.True(File.Exists(schedule));

            // The second run comes straight after the first, so the saved schedule is not yet due
            // and this old log survives.
            string later = Make(@"A/later.log", "x", true);
            RunProgram();
            Assert.True(File.Exists(later));
        }

        [Fact]
        public void ExcludedFoldersStayWithWhatIsBelowThemAndLookalikeFoldersAreCleaned()
        {
            string below = Make(@"Common/YmDownloadMgr/Sub/old.log", "x", true);
            string lookalike = Make(@"Common/YmDownloadMgr2/old.log", "x", true);
            // An empty excluded folder is kept, unlike the Empty folder in the test above.
            Directory.CreateDirectory(Log("Common/YmUpdateBatch"));

            RunProgram();

            Assert.True(File.Exists(below));
            Assert.False(File.Exists(lookalike));
            Assert.True(Directory.Exists(Log("Common/YmUpdateBatch")));
        }

        [Fact]
        public void ScheduleIsDueOnlyAfterTheIntervalFromTheSavedRun()
        {
            Directory.CreateDirectory(home);
            string path = Path.Combine(home, "schedule.xml");
            DateTime run = new DateTime(2026, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            var settings = new ScheduleSettings { Interval = TimeSpan.FromDays(30) };
            // Settings with no saved run are due at once.
            Assert.True(settings.IsScheduledTime(run));

            settings.SaveToFile(path, run);
            ScheduleSettings read = ScheduleSettings.OpenFromFile(path);

            Assert.Equal(TimeSpan.FromDays(30), read.Interval);
            // The boundary is inclusive: 29 days after the saved run is not due, but 30 days is.
            Assert.False(read.IsScheduledTime(run.AddDays(29)));
            Assert.True(read.IsScheduledTime(run.AddDays(30)));
        }
    }
}
