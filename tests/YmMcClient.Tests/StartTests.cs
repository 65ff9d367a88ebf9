using System;
using System.Threading;
using Obtato.MessageCenter.Client;
using Obtato.MessageCenter.Client.Center;
using Obtato.MessageCenter.Client.Schedule;
using Obtato.MessageCenter.Common.Schedule;
using Xunit;

namespace YmMcClient.Tests
{
    public class StartTests
    {
        // What the running instance's window manager waits on, and what a second start does.
        [Fact]
        public void SecondInstanceSignalsTheFirstAndStops()
        {
            using (var showWindow = new EventWaitHandle(false, EventResetMode.AutoReset, ApplicationInstance.ShowWindowEventName))
            using (Mutex first = ApplicationInstance.Acquire())
            {
                var thread = new Thread(() => Assert.Throws<ApplicationAlreadyRunningException>(() => ApplicationInstance.Acquire()));
                thread.Start();
                thread.Join();

                Assert.True(showWindow.WaitOne(5000));
                first.ReleaseMutex();
            }
        }

        private class DueScheduler : Scheduler
        {
            public bool Due;

            protected override ScheduleSettings Settings
            {
                get
                {
                    if (settings == null)
                    {
                        settings = InitializeScheduleSettings(new ScheduleSettings());
                    }
                    return settings;
                }
            }

            protected override string SettingFileName => null;

            protected override void InitializeScheduleSettingsOverride(ref ScheduleSettings s)
            {
                s.Interval = TimeSpan.FromHours(1);
                s.LastAccessDateTime = Due ? DateTime.UtcNow.AddHours(-2) : DateTime.UtcNow;
            }
        }

        [Fact]
        public void AutomaticRefreshRunsOnlyWhenTheScheduleIsDue()
        {
            int runs = 0;
            var notDue = new Refresher(new MessageUpdateScheduler(), m => runs++);
            Assert.False(notDue.Refresh(RefreshMode.Automatic));
            Assert.True(notDue.Refresh(RefreshMode.Manual));
            Assert.Equal(1, runs);

            var due = new Refresher(new DueScheduler { Due = true }, m => runs++);
            Assert.True(due.Refresh(RefreshMode.Automatic));
            Assert.False(due.Refresh(RefreshMode.Automatic));
            Assert.Equal(2, runs);
        }
    }
}
