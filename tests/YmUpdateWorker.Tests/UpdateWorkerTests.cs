using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Threading;
using Microsoft.Win32;
using Obtato.IxroTo.BizLogic.Client;
using Obtato.IxroTo.BizLogic.NetworkSettingDialog;
using Obtato.IxroTo.BizLogic.ProductApp;
using Obtato.YmServer;
using Obtato.YmWorkflow.Downloader;
using Obtato.YmWorkflow.ProcessInterface;
using Obtato.YmWorkflow.UpdateFireworks;
using Xunit;

namespace YmUpdateWorker.Tests
{
    // The update agent (003) and the background worker (006) as their programs start them, on a
    // product registered under HKLM\Software\Obtato\Modules, with no network settings saved (a
    // fresh machine, which counts as online) and the update server stand-in serving from a folder
    // of this test.
    public class UpdateWorkerTests : IDisposable
    {
        private const string CategoryKey = @"Software\Obtato\Modules\YmUpdateWorkerTest";
        /// <summary>
        /// Used three ways: as the module key name, as the ProductID value, and as the suffix of
        /// StateKey.
        /// </summary>
        private const long ProductModuleId = 90100;
        /// <summary>
        /// A new test class object is made for each test, so each test serves from a folder of its
        /// own.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "YmUpdateWorkerTest" + Guid.NewGuid().ToString("N"));
        private readonly string exePath;

        static UpdateWorkerTests()
        {
            WpfStandIn.Install();
        }

        public UpdateWorkerTests()
        {
            Directory.CreateDirectory(folder);
            exePath = Path.Combine(folder, "Product.exe");
            File.WriteAllText(exePath, "");
            Registry.LocalMachine.DeleteSubKeyTree(CategoryKey, false);
            // D10 pads 90100 to Module0000090100, in the same form as the other module keys.
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(CategoryKey + @"\Module" + ProductModuleId.ToString("D10")))
            {
                key.SetValue("Name", "テスト製品");
                key.SetValue("Category", "YmUpdateWorkerTest");
                key.SetValue("Version", "1.0.0");
                key.SetValue("ExePath", exePath);
                key.SetValue("ProductID", 90100);
            }
            // No network settings saved means the tests run as a fresh machine, which counts as
            // online.
            Registry.CurrentUser.DeleteSubKeyTree(NetworkSettingRegistry.RegistryKeyPath, false);
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(UpdateServer.SettingKey))
            {
                key.SetValue("Folder", folder);
            }
            // Clears the saved timestamps and the shared context left by earlier runs, so the
            // flags and versions read later come only from this test.
            Registry.CurrentUser.DeleteSubKeyTree(StateKey, false);
            Registry.LocalMachine.DeleteSubKeyTree(SharedFireworkContext.KeyPath, false);
        }

        public void Dispose()
        {
            Registry.LocalMachine.DeleteSubKeyTree(CategoryKey, false);
            Registry.CurrentUser.DeleteSubKeyTree(NetworkSettingRegistry.RegistryKeyPath, false);
            Registry.CurrentUser.DeleteSubKeyTree(UpdateServer.SettingKey, false);
            Registry.CurrentUser.DeleteSubKeyTree(StateKey, false);
            Registry.LocalMachine.DeleteSubKeyTree(SharedFireworkContext.KeyPath, false);
            Directory.Delete(folder, true);
        }

        private static string StateKey
        {
            // For example, the timestamp key path followed by \90100.
            get { return FireworkContext.TimestampKeyPath + @"\" + ProductModuleId; }
        }

        // Serves the given modules, each with a file of its own, from the stand-in's folder.
        private void Serve(params ModuleEntry[] modules)
        {
            Serve("modules.xml", modules);
        }

        private void Serve(string list, params ModuleEntry[] modules)
        {
            foreach (ModuleEntry module in modules)
            {
                File.WriteAllText(Path.Combine(folder, module.file_name), "module " + module.module_id);
            }
            using (FileStream stream = File.Create(Path.Combine(folder, list)))
            {
                // The list is written with DataContractSerializer as a List<ModuleEntry>.
                new DataContractSerializer(typeof(List<ModuleEntry>)).WriteObject(stream, modules.ToList());
            }
        }

        private static ModuleEntry Module(long id, int required, string segment = "C")
        {
            // The file name follows the id: 99121 gives m99121.exe, the file that one test
            // deletes.
            return new ModuleEntry { module_id = id, module_name = "モジュール" + id, required = required, segment = segment, file_name = "m" + id + ".exe" };
        }

        private static object Create(string assembly, string type, params object[] args)
        {
            // Non-public constructors are allowed, and GetType with true throws if the type name
            // is wrong.
            return Activator.CreateInstance(Assembly.Load(assembly).GetType(type, true),
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, args, null);
        }

        private static object Call(object target, string method, params object[] args)
        {
            try
            {
                // GetMethod looks up the method by name only. Reflection wraps whatever the method
                // throws, so the inner exception is rethrown to let the tests check its real type.
                return target.GetType().GetMethod(method).Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        [Fact]
        public void TheWorkerStopsAtTheRefusedLicenceCheck()
        {
            // The cast to object passes the string array as the single constructor argument
            // instead of spreading it over params.
            object works = Create("YmUpdateWorker", "Obtato.YmUpdateWorker.AppFireworks", (object)new[] { exePath });
            try
            {
                // ThrowsAny is needed because the abort type is only known by name, from the
                // reflected assembly.
                Exception abort = Assert.ThrowsAny<Exception>(() => Call(works, "Fire"));

                // App.Application_Startup shuts down on this exception without a message.
                Assert.Equal("Obtato.YmUpdateWorker.AbortException", abort.GetType().FullName);
                Assert.Null(abort.InnerException);
                // It got past the offline check and took the product's mutex ...
                object mutex = works.GetType().GetField("mutex", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(works);
                // The private mutex field is read to show that the product mutex is still held
                // when the abort happens.
                Assert.True(((Obtato.YmWorkflow.ProductMutex)mutex).IsLocked);
                // ... and the refusal stopped it, with no message, before the licence timestamp was saved.
                Assert.Empty(System.Windows.MessageBox.Shown);
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(StateKey))
                {
                    // The state key may not exist at all; missing key and missing value both count
                    // as no saved timestamp.
                    Assert.Null(key == null ? null : key.GetValue("CheckLicense"));
                }
            }
            finally
            {
                ((IDisposable)works).Dispose();
            }
        }

        [Fact]
        public void TheWorkerRefusesAMissingProduct()
        {
            // Create does not unwrap exceptions, and Activator wraps a constructor's exception, so
            // the abort is the inner exception.
            Exception abort = Assert.ThrowsAny<Exception>(() => Create("YmUpdateWorker", "Obtato.YmUpdateWorker.AppFireworks", (object)new[] { Path.Combine(folder, "none.exe") }));
            Assert.Equal("Obtato.YmUpdateWorker.AbortException", abort.InnerException.GetType().FullName);
        }

        private List<IDownloadableModule> ServedModules()
        {
            // Reads the served list for product 90100 and wraps each entry as an UpdateModuleInfo.
            return UpdateServer.GetUpdateList(90100).Select(e => (IDownloadableModule)new UpdateModuleInfo(e)).ToList();
        }

        private static void Delete(IEnumerable<IDownloadableModule> modules)
        {
            foreach (IDownloadableModule module in modules)
            {
                // Deletes the whole folder that holds each downloaded module.
                Directory.Delete(Path.GetDirectoryName(ModuleDownloader.GetDownloadedModulePath(module)), true);
            }
        }

        /// <summary>
        /// Starts the download and waits up to 30 s for Completed, which hands back the status; an
        /// optional cancel is sent right after the start.
        /// </summary>
        private static MultiDownloader.Status Run(MultiDownloader downloader, List<long> reported, bool cancel)
        {
            MultiDownloader.Status status = null;
            using (var done = new ManualResetEvent(false))
            {
                // Both handlers are attached before DownloadAsync, so no event can fire before
                // they are in place.
                downloader.ModuleDownloaded += (s, e) => reported.Add(e.Module.module_id);
                downloader.Completed += (s, e) => { status = e; done.Set(); };
                downloader.DownloadAsync();
                if (cancel)
                {
                    downloader.CancelAsync();
                }
                // If Completed never fires, the assertion fails here instead of the test hanging.
                Assert.True(done.WaitOne(30000));
            }
            return status;
        }

        [Fact]
        public void TheDownloaderFetchesEveryServedModuleAndReportsEach()
        {
            Serve(Module(99101, 0), Module(99102, 1));
            List<IDownloadableModule> modules = ServedModules();
            try
            {
                var reported = new List<long>();
                MultiDownloader.Status status = Run(new MultiDownloader(modules), reported, false);

                Assert.False(status.Cancelled);
                Assert.Null(status.Error);
                // Both modules are reported, in the order they were served.
                Assert.Equal(new long[] { 99101, 99102 }, reported);
                Assert.True(modules.All(ModuleDownloader.IsDownloaded));
                Assert.Equal("module 99102", File.ReadAllText(ModuleDownloader.GetDownloadedModulePath(modules[1])));
            }
            finally
            {
                // Only modules that were actually downloaded are cleaned up.
                Delete(modules.Where(ModuleDownloader.IsDownloaded));
            }
        }

        [Fact]
        public void ACancelledDownloadReportsCancelledAndKeepsNoPartialFile()
        {
            Serve(Module(99111, 0), Module(99112, 0));
            List<IDownloadableModule> modules = ServedModules();
            try
            {
                var reported = new List<long>();
                MultiDownloader.Status status = Run(new MultiDownloader(modules), reported, true);

                Assert.True(status.Cancelled);
                // The cancel comes right after the start, so at most the first module may have
                // finished.
                Assert.True(reported.Count < 2);
                Assert.False(ModuleDownloader.IsDownloaded(modules[1]));
                // Neither a finished file nor a leftover .part file remains for the second module.
                Assert.False(File.Exists(ModuleDownloader.GetDownloadedModulePath(modules[1]) + ".part"));
            }
            finally
            {
                // Removes any download folder that was created, finished or not.
                Delete(modules.Where(m => Directory.Exists(Path.GetDirectoryName(ModuleDownloader.GetDownloadedModulePath(m)))));
            }
        }

        [Fact]
        public void AMissingModuleFileEndsTheDownloadWithAnError()
        {
            Serve(Module(99121, 0));
            List<IDownloadableModule> modules = ServedModules();
            // The list is read first and the file is deleted afterwards, so the list names a file
            // the server cannot deliver.
            File.Delete(Path.Combine(folder, "m99121.exe"));
            try
            {
                var reported = new List<long>();
                MultiDownloader.Status status = Run(new MultiDownloader(modules), reported, false);

                Assert.NotNull(status.Error);
                // No module is reported when the only file is missing.
                Assert.Empty(reported);
                Assert.False(ModuleDownloader.IsDownloaded(modules[0]));
            }
            finally
            {
                Delete(modules.Where(m => Directory.Exists(Path.GetDirectoryName(ModuleDownloader.GetDownloadedModulePath(m)))));
            }
        }

        // 006's cancel service, with its pipe moved to a localhost address: Mono serves named
        // pipes on localhost only. The program keeps its own address.
        [Fact]
        public void TheCancelServiceOpensAndItsCancelReachesCancelRequested()
        {
            object service = Create("YmUpdateWorker", "Obtato.YmUpdateWorker.CancelService");
            var host = (ServiceHost)service.GetType().GetField("host", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(service);
            var address = new EndpointAddress("net.pipe://localhost/YmUpdateWorkerTest/" + Guid.NewGuid().ToString("N"));
            // Address and ListenUri are both moved before Start, so the host opens on the test's
            // unique localhost pipe.
            host.Description.Endpoints[0].Address = address;
            host.Description.Endpoints[0].ListenUri = address.Uri;
            var cancelled = new ManualResetEvent(false);
            // The event is attached through reflection because the service type is known only by
            // name.
            service.GetType().GetEvent("CancelRequested").AddEventHandler(service, new EventHandler((s, e) => cancelled.Set()));
            Call(service, "Start");
            try
            {
                // Mono opens the service but has no named-pipe client, so the test hands the
                // Cancel call to the hosted service instance as the pipe's dispatcher would.
                Assert.Equal(typeof(ICancelService), host.Description.Endpoints[0].Contract.ContractType);
                ((ICancelService)host.SingletonInstance).Cancel();

                // Waits up to 10 s for the Cancel call to raise CancelRequested.
                Assert.True(cancelled.WaitOne(10000));
            }
            finally
            {
                ((IDisposable)service).Dispose();
            }
        }

        // Runs the agent (it waits 30 s before it reads the client, as the program does) and returns
        // the urgency flag it saved; in the tax-return season it does not talk to the server at all.
        private static object RunAgent(out bool restrained)
        {
            // The restraint is read before the agent runs, so each test can compute the result it
            // expects: null during restraint, otherwise the real value.
            restrained = new SharedFireworkContext().IsConnectionRestraintForUpdateNotification();
            object works = Create("YmUpdateAgent", "Obtato.YmUpdateAgent.AppFireworks");
            try
            {
                // The cast to object passes the empty array as Fire's single argument.
                Call(works, "Fire", (object)new string[0]);
            }
            finally
            {
                ((IDisposable)works).Dispose();
            }

            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(StateKey))
            {
                // A missing state key gives null, the same as an unsaved flag.
                return key == null ? null : key.GetValue("UrgencyUpdate");
            }
        }

        [Fact]
        public void TheAgentSavesTheUrgencyFlagForAnUninstalledUrgentModule()
        {
            // One uninstalled module with required 2 is served. The saved flag is expected to be
            // 1, or null while restrained.
            Serve(Module(99131, 2));
            bool restrained;
            object flag = RunAgent(out restrained);

            Assert.Equal(restrained ? null : (object)1, flag);
        }

        // A self-update in the stand-in's folder: the agent saves its version, which 016 compares at
        // a product's start, and looks at no update list.
        [Fact]
        public void TheAgentSavesAServedSelfUpdateAndStops()
        {
            Serve(Module(99151, 2));
            // With selfupdate.xml served beside the urgent module, no urgency flag is saved, and
            // the saved version is 9.1.0 as given in the served entry.
            Serve("selfupdate.xml", new ModuleEntry { module_id = 99150, module_name = "自己アップデート", version = "9.1.0", file_name = "self.exe" });
            bool restrained;
            object flag = RunAgent(out restrained);

            Assert.Null(flag);
            Assert.Equal(restrained ? null : new Version(9, 1, 0), new SharedFireworkContext().GetSelfupdateLatestVersion());
        }

        // What 016 asks at a product's start: the product's own list and the user's segment from the
        // stand-in's folder; an installed urgent module and one of another segment do not count.
        [Fact]
        public void AnUrgentUpdateCountsOnlyUninstalledModulesOfTheUsersSegment()
        {
            Serve(Module(99161, 2, "A"));
            // The product's own list modules_90100.xml is served beside modules.xml, and only the
            // product's list counts: 99161 exists only in modules.xml and is not reported.
            Serve("modules_90100.xml", Module(99162, 2, "A"), Module(99163, 2, "A"), Module(99164, 2, "C"));
            File.WriteAllText(Path.Combine(folder, "segment.txt"), "A");
            // Creating an empty key for 99163 is enough to make it count as installed. That leaves
            // 99162 as the only uninstalled segment A urgent module, so the message is its name.
            Registry.LocalMachine.CreateSubKey(CategoryKey + @"\Module0000099163").Dispose();

            var context = new FireworkContext(FireworkMode.UrgencyUpdate, ClientInfo.Instance, new ProductInfo(exePath));

            Assert.True(context.IsUrgencyUpdate);
            Assert.Equal("モジュール99162", context.UrgencyMessage);
        }

        // 016 compares the saved self-update with the YmUpdate.exe beside YmWorkflow.dll, not with
        // the program it runs in (here the test runner).
        [Fact]
        public void TheOnlineVersionIsThatOfTheYmUpdateBesideTheWorkflowLibrary()
        {
            string libraryFolder = Path.GetDirectoryName(typeof(FireworkContext).Assembly.Location);
            var updater = new AssemblyName("YmUpdate") { Version = new Version(3, 2, 1, 0) };
            AppDomain.CurrentDomain.DefineDynamicAssembly(updater, System.Reflection.Emit.AssemblyBuilderAccess.Save, libraryFolder).Save("YmUpdate.exe");
            try
            {
                // Reports the version of the file written above, not that of the test runner. A
                // null ProductInfo is enough for this property.
                Assert.Equal(updater.Version, new FireworkContext(FireworkMode.OnlineUpdate, ClientInfo.Instance, null).OnlineVersion);
            }
            finally
            {
                // Removed so that later runs do not find a YmUpdate.exe beside the library.
                File.Delete(Path.Combine(libraryFolder, "YmUpdate.exe"));
            }
        }
    }
}
