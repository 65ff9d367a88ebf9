/*
 * Tests plug-in discovery and the Tracker observable. RecordingPlugin is found through a registry
 * value holding this assembly's path, and it records each value pushed to it and whether the
 * sequence ended. PluginTests deletes the plug-in registry key after each test. The last test
 * checks that an observer disposing its subscription while receiving a value does not stop
 * delivery to others.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;
using Obtato.MessageCenter.Client.Plugin;
using Obtato.MessageCenter.Plugin;
using Xunit;

namespace YmMcClient.Tests
{
    // A plug-in as the registry lists it: this test assembly, with the public class below.
    public class RecordingPlugin : IPlugin
    {
        /// <summary>
        /// Static, so the test reads what the registry-made instance received; values from every
        /// RecordingPlugin land in this one list, which is never cleared.
        /// </summary>
        public static readonly List<object> Received = new List<object>();
        public static bool Completed;

        public string PluginName => "test";
        public string Version => "1";
        public string Description => "records what it is given";
        public Uri Uri => null;
        public string SideBarTitle => "test";
        public void Run() { }
        public void Subscribe(Obtato.MessageCenter.Plugin.IObservable<object> provider) => provider.Subscribe(this);
        public void OnNext(object value) => Received.Add(value);
        public void OnError(Exception error) { }
        public void OnCompleted() => Completed = true;
        public void Dispose() { }
    }

    public class PluginTests : IDisposable
    {
        private const string PluginKey = @"SOFTWARE\Obtato\MessageCenter\Plugin";

        public void Dispose()
        {
            Registry.CurrentUser.DeleteSubKeyTree(PluginKey, false);
        }

        [Fact]
        public void RegisteredPluginIsFoundCreatedAndGetsTheLogin()
        {
            using (var key = Registry.CurrentUser.CreateSubKey(PluginKey))
            {
                // Points at a file that does not exist; FindPlugins is still expected to return
                // only the Test entry.
                key.SetValue("Missing", "/nonexistent/plugin.dll");
                key.SetValue("Test", typeof(RecordingPlugin).Assembly.Location);
            }

            var found = PluginInfo.FindPlugins();

            var info = Assert.Single(found);
            Assert.Equal(typeof(RecordingPlugin).FullName, info.ClassName);
            IPlugin plugin = info.CreateInstance();
            var tracker = new Tracker<object>();
            // Subscribing twice with one tracker still leaves a single received value, so a
            // repeated subscription gets each value once.
            plugin.Subscribe(tracker);
            plugin.Subscribe(tracker);
            tracker.TrackExecute(new PapCommonInfo(true, "token"));
            // After EndTransmission, OnCompleted has run and a later TrackExecute no longer
            // reaches the plug-in.
            tracker.EndTransmission();
            tracker.TrackExecute("after the end");

            var login = Assert.IsType<PapCommonInfo>(Assert.Single(RecordingPlugin.Received));
            Assert.True(login.Login);
            Assert.Equal("token", login.AccessToken);
            Assert.True(RecordingPlugin.Completed);
        }

        [Fact]
        public void NoRegisteredPluginGivesNone()
        {
            Assert.Empty(PluginInfo.FindPlugins());
        }

        class LeavingObserver : Obtato.MessageCenter.Plugin.IObserver<object>
        {
            public readonly List<object> Received = new List<object>();
            public IDisposable Subscription;
            public bool LeaveOnNext;
            /// <summary>
            /// Disposes its own subscription from inside OnNext, while the tracker is still
            /// delivering that value.
            /// </summary>
            public void OnNext(object value) { Received.Add(value); if (LeaveOnNext) Subscription.Dispose(); }
            public void OnError(Exception error) { }
            public void OnCompleted() { }
        }

        [Fact]
        public void AnObserverLeavingOnAValueDoesNotKeepItFromTheOthers()
        {
            var tracker = new Tracker<object>();
            var first = new LeavingObserver { LeaveOnNext = true };
            var second = new LeavingObserver();
            first.Subscription = tracker.Subscribe(first);
            second.Subscription = tracker.Subscribe(second);

            // First leaves during v and misses w, while second still gets v and then w.
            tracker.TrackExecute("v");
            tracker.TrackExecute("w");

            Assert.Equal(new object[] { "v" }, first.Received);
            Assert.Equal(new object[] { "v", "w" }, second.Received);
        }
    }
}
