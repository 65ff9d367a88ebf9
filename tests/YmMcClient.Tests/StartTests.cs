/*
 * Tests two parts of the client's start-up. The first test holds the single-instance mutex through
 * one Acquire and then runs a second Acquire with given switches. It expects that second Acquire
 * to throw ApplicationAlreadyRunningException and checks what it left for the running instance: a
 * signal on the named show-window event, a signal on the tab-select event, and the tab-selection
 * file. The second test drives Refresher with a scheduler that is not due and with one that is,
 * and counts how often the refresh callback runs.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Threading;
using Obtato.CommonApp.CCProxy.Communication.DataDef;
using Obtato.MessageCenter.Client;
using Obtato.MessageCenter.Client.Center;
using Obtato.MessageCenter.Client.Files;
using Obtato.MessageCenter.Client.Schedule;
using Obtato.MessageCenter.Common.Schedule;
using Xunit;

namespace YmMcClient.Tests
{
    public class StartTests
    {
        // What the running instance's window manager and tab receiver wait on, and what a second
        // start hands over to them, as a first start would act on its switches.
        [Theory]
        [InlineData(new string[0], true, null, null, true)]
        [InlineData(new[] { "/S:PRODUCT:1209" }, true, TabTypeEnums.MyProduct, 1206, false)]
        [InlineData(new[] { "/S:PRODUCT:1209" }, false, null, null, false)]
        [InlineData(new[] { "/DATAOPEN" }, true, TabTypeEnums.Data, null, true)]
        public void SecondInstanceHandsItsStartToTheFirstAndStops(string[] args, bool productStartShowsWindow, TabTypeEnums? tab, int? product, bool showsWindow)
        {
            // Both events are created unsignalled before either Acquire, so anything the second
            // start signals stays set until the WaitOne(0) polls below read it.
            using (var showWindow = new EventWaitHandle(false, EventResetMode.AutoReset, ApplicationInstance.ShowWindowEventName))
            using (var tabSelect = new EventWaitHandle(false, EventResetMode.AutoReset, TabSelectReciever.SignalEventName))
            using (Mutex first = ApplicationInstance.Acquire(new StartupState(new string[0])))
            {
                // Only the second start sees this switch value; it is set back to true before the
                // assertions, so the other cases and tests do not see the value of a failed case.
                ConfigFile.Instance.ProductStart.ShowWindow = productStartShowsWindow;
                // The second Acquire runs on its own thread because a mutex can be re-entered by
                // the thread that owns it, so on this thread it would succeed instead of throwing.
                var thread = new Thread(() => Assert.Throws<ApplicationAlreadyRunningException>(() => ApplicationInstance.Acquire(new StartupState(args))));
                thread.Start();
                thread.Join();
                ConfigFile.Instance.ProductStart.ShowWindow = true;
                // ReleaseMutex has to be called on the thread that acquired the mutex, which is
                // this one, and before the using block disposes it.
                first.ReleaseMutex();

                // WaitOne(0) only polls. With /S:PRODUCT:1209 and the product-start window switch
                // off, the second start signals neither event.
                Assert.Equal(showsWindow, showWindow.WaitOne(0));
                Assert.Equal(tab != null, tabSelect.WaitOne(0));
                if (tab != null)
                {
                    // The second start serialized an OutPorcessTabSelector with
                    // DataContractSerializer; for /S:PRODUCT:1209 it carries the tab MyProduct and
                    // the mapped product 1206, not 1209.
                    using (var stream = File.OpenRead(ApplicationInstance.TabSelectFilePath))
                    {
                        var selection = (OutPorcessTabSelector)new DataContractSerializer(typeof(OutPorcessTabSelector)).ReadObject(stream);
                        Assert.Equal(tab, selection.TabID);
                        Assert.Equal(product, selection.ProductID);
                    }
                    // Removed so that a later case with no tab does not find a stale file.
                    File.Delete(ApplicationInstance.TabSelectFilePath);
                }
            }
        }

        /// <summary>
        /// A scheduler whose settings live only in memory: no file name, an interval of one hour,
        /// and a last access time that makes it due or not due according to Due.
        /// </summary>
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
                // Due: the last access is 2 h ago against a 1 h interval, so the interval has
                // passed. Not due: the last access is now, so 0 h has passed.
                s.LastAccessDateTime = Due ? DateTime.UtcNow.AddHours(-2) : DateTime.UtcNow;
            }
        }

        [Fact]
        public void AutomaticRefreshRunsOnlyWhenTheScheduleIsDue()
        {
            int runs = 0;
            var notDue = new Refresher(new MessageUpdateScheduler(), m => runs++);
            // A fresh MessageUpdateScheduler is not due here, so the automatic refresh returns
            // false and does not call the callback; the manual refresh runs anyway, which makes
            // runs equal 1.
            Assert.False(notDue.Refresh(RefreshMode.Automatic));
            Assert.True(notDue.Refresh(RefreshMode.Manual));
            Assert.Equal(1, runs);

            var due = new Refresher(new DueScheduler { Due = true }, m => runs++);
            Assert.True(due.Refresh(RefreshMode.Automatic));
            // After one due automatic run, a second automatic run is refused, which shows that the
            // run itself moved the schedule; runs goes from 1 to 2 and no further.
            Assert.False(due.Refresh(RefreshMode.Automatic));
            Assert.Equal(2, runs);
        }
    }
}
