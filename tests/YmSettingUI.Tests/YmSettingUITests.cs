/*
 * Tests the network settings dialog. The tests set its view model's properties through reflection,
 * run its OK command, and read the result back through NetworkSettingRegistry, NetworkSettings and
 * a second view model that loads what was saved. The registry key is deleted before and after each
 * test, so each one starts as a machine with nothing saved. A last test checks that
 * NamedGlobalMutex refuses a second holder.
 */
using System;
using System.Threading;
using Microsoft.Win32;
using Obtato.IxroTo.BizLogic.Client;
using Obtato.IxroTo.BizLogic.NetworkSettingDialog;
using Obtato.YmUtil;
using Xunit;

namespace YmSettingUI.Tests
{
    public class YmSettingUITests : IDisposable
    {
        public YmSettingUITests()
        {
            // With false as the second argument, DeleteSubKeyTree does nothing when the key is
            // absent instead of throwing.
            Registry.CurrentUser.DeleteSubKeyTree(NetworkSettingRegistry.RegistryKeyPath, false);
        }

        public void Dispose()
        {
            Registry.CurrentUser.DeleteSubKeyTree(NetworkSettingRegistry.RegistryKeyPath, false);
        }

        // SettingViewModel is internal to the program: it is made and driven through reflection,
        // the way the window drives it through its bindings.
        private static object NewViewModel()
        {
            // Passing true to GetType makes a renamed or moved view model fail here with a clear
            // exception. Passing true to CreateInstance allows a non-public constructor.
            Type type = System.Reflection.Assembly.Load("YmSettingUI").GetType("Obtato.YmSettingUI.Setting.ViewModel.SettingViewModel", true);
            return Activator.CreateInstance(type, true);
        }

        /// <summary>
        /// GetProperty returns null for an unknown name, so a misspelt property ends in a
        /// NullReferenceException and not in a silent no-op.
        /// </summary>
        private static void Set(object vm, string name, object value) => vm.GetType().GetProperty(name).SetValue(vm, value);
        private static object Get(object vm, string name) => vm.GetType().GetProperty(name).GetValue(vm);

        [Fact]
        public void OkSavesWhatANewRegistryAndANewDialogLoad()
        {
            object vm = NewViewModel();
            Set(vm, "IsCustomProxy", true);
            Set(vm, "ProxyServerNameHttp", "proxy.local");
            Set(vm, "ProxyServerPortHttp", "");
            Set(vm, "IsAuthHttp", true);
            Set(vm, "UserNameHttp", "user");
            Set(vm, "PasswordHttp", "secret");
            Set(vm, "IsSameHTTPS", false);
            Set(vm, "ProxyServerNameHttps", "secure.local");
            Set(vm, "ProxyServerPortHttps", "8443");
            Set(vm, "TimeOutSec", 60);
            Set(vm, "IsUpdateAutoMode", false);
            ((System.Windows.Input.ICommand)Get(vm, "OKCommand")).Execute(null);

            // A new registry object, so the values come from what OK wrote and not from any object
            // the view model holds.
            var registry = new NetworkSettingRegistry();
            registry.NetworkConfigLoad();
            Assert.Equal(ProxyServerSetting.CustomProxy, registry.ProxyServerSetting);
            Assert.Equal("proxy.local", registry.ProxyServerNameHttp);
            Assert.Equal("80", registry.ProxyServerPortHttp);
            Assert.True(registry.IsProxyServerAuthHttp);
            Assert.Equal("user", registry.ProxyServerUserIdHttp);
            Assert.Equal("secret", registry.ProxyServerPasswordHttp);
            Assert.False(registry.IsHttpsSettingSameHttpSetting);
            Assert.Equal("secure.local", registry.ProxyServerNameHttps);
            Assert.Equal("8443", registry.ProxyServerPortHttps);
            Assert.Equal(60, registry.TimeOutSec);
            Assert.False(registry.IsUpdateAutoMode);

            // A second view model loads the saved values. IsHttpsEnable is true because the
            // same-as-HTTP switch was saved off.
            object reopened = NewViewModel();
            Assert.Equal(true, Get(reopened, "IsCustomProxy"));
            Assert.Equal(false, Get(reopened, "IsWindowsProxy"));
            Assert.Equal(true, Get(reopened, "IsHttpsEnable"));
            Assert.Equal("secret", Get(reopened, "PasswordHttp"));
        }

        // Nothing saved yet: the dialog shows the online link ticked, and the update programs and
        // 016 read online, before and after OK.
        [Fact]
        public void OkOnAFreshMachineKeepsTheSuiteOnline()
        {
            // With nothing saved, the settings already count as online before the dialog is
            // opened.
            Assert.True(NetworkSettings.Load().IsOnline);
            object vm = NewViewModel();
            Assert.Equal(true, Get(vm, "IsOnlineModuleExec"));
            ((System.Windows.Input.ICommand)Get(vm, "OKCommand")).Execute(null);

            Assert.True(NetworkSettings.Load().IsOnline);
        }

        [Fact]
        public void SameAsHttpDisablesHttpsAndKeepsItsPortBlank()
        {
            object vm = NewViewModel();
            // The same-as-HTTP switch disables the HTTPS fields. The HTTPS port is then saved
            // blank, even though an HTTPS server name was typed.
            Set(vm, "IsSameHTTPS", true);
            Set(vm, "IsCustomProxy", true);
            Set(vm, "ProxyServerNameHttp", "proxy.local");
            Set(vm, "ProxyServerNameHttps", "old.local");
            Assert.Equal(false, Get(vm, "IsHttpsEnable"));
            ((System.Windows.Input.ICommand)Get(vm, "OKCommand")).Execute(null);

            var registry = new NetworkSettingRegistry();
            registry.NetworkConfigLoad();
            Assert.True(registry.IsHttpsSettingSameHttpSetting);
            Assert.Equal("", registry.ProxyServerPortHttps);
        }

        /// <summary>
        /// Worked cases: a stored 0 shows as 2, 7 shows as 10, and 300 shows as 120.
        /// </summary>
        [Theory]
        [InlineData(0, 2)]
        [InlineData(7, 10)]
        [InlineData(300, 120)]
        public void ALoadedTimeoutSnapsOntoTheCandidates(int stored, int shown)
        {
            // Saved directly through the registry class, without the dialog, so that the clamping
            // done when the dialog loads is what the test sees.
            var registry = new NetworkSettingRegistry { TimeOutSec = stored };
            registry.NetworkConfigSave();
            Assert.Equal(shown, Get(NewViewModel(), "TimeOutSec"));
        }

        [Fact]
        public void NonProxyClearsTheOtherModesAndEveryField()
        {
            object vm = NewViewModel();
            Set(vm, "IsAuthHttp", true);
            Set(vm, "IsCustomProxy", true);
            // Turning the no-proxy switch on turns custom proxy off and disables both the HTTP
            // fields and HTTP authentication that had been switched on before.
            Set(vm, "IsNonProxy", true);
            Assert.Equal(false, Get(vm, "IsCustomProxy"));
            Assert.Equal(false, Get(vm, "IsHttpEnable"));
            Assert.Equal(false, Get(vm, "IsAuthEnableHttp"));
        }

        [Fact]
        public void TheGlobalMutexRefusesASecondHolderUntilReleased()
        {
            // A name made unique for each run, so that a mutex of another run or test cannot hold
            // it.
            string name = "YmSettingTest" + Guid.NewGuid().ToString("N");
            using (var first = new NamedGlobalMutex(name))
            {
                Assert.True(first.Lock());
                bool second = true;
                // The second holder is tried on another thread, so the result does not depend on
                // whether the owner's own thread could lock it again.
                var other = new Thread(() => { using (var m = new NamedGlobalMutex(name)) second = m.Lock(); });
                other.Start();
                other.Join();
                Assert.False(second);

                // After Unlock a new holder on another thread gets the lock.
                first.Unlock();
                other = new Thread(() => { using (var m = new NamedGlobalMutex(name)) second = m.Lock(); });
                other.Start();
                other.Join();
                Assert.True(second);
            }
        }
    }
}
