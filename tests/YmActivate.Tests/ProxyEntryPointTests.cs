/*
 * Tests ProxyEntryPoint's product-facing queries against a product that RegisteredProduct
 * registers for a single test, plus how ThreadTaskBase ends when its body throws. The status
 * queries check results before activation and the masking of registration numbers. The
 * centre-download test starts an HttpListener on a loopback port, points the CenterAuthUrl
 * registry value at it and puts the old value back afterwards.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using Microsoft.Win32;
using Obtato.YmActivate;
using Obtato.YmActivate.Center;
using Xunit;

namespace YmActivate.Tests
{
    // ProxyEntryPoint's constructor and DoLicenseAuth name WPF types (their message boxes), which
    // Mono cannot load. The status queries and the centre download that a product calls do not, so
    // these tests run them on an entry point for the test's product made without the constructor.
    public class ProxyEntryPointTests
    {
        static ProxyEntryPoint EntryPointFor(RegisteredProduct product)
        {
            // GetUninitializedObject skips the constructor and field initializers, so every field
            // other than productInfo keeps its default.
            var entry = (ProxyEntryPoint)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(ProxyEntryPoint));
            // The field is found by name; if it is renamed, GetField returns null and SetValue
            // throws.
            typeof(ProxyEntryPoint).GetField("productInfo", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .SetValue(entry, new Obtato.IxroTo.BizLogic.ProductApp.ProductInfo(product.ExePath));
            return entry;
        }

        [Fact]
        public void StatusQueries_ForRegisteredProduct_ReportNotActivated()
        {
            using (var product = new RegisteredProduct())
            {
                var entry = EntryPointFor(product);

                // RegisteredProduct deletes any licence record, so a new product reports not
                // activated, a licence count of -1 and no registration number.
                Assert.Equal((int)ProductStartupStatus.NotActivatedAndNotTrial, entry.GetActivateStatus());
                Assert.Equal(-1, entry.GetLicenseCount());
                string number;
                Assert.False(entry.GetObtatoRegNo(out number));
                Assert.Equal(1234, entry.GetProductID());
            }
        }

        // The README (and 005's example) registers a product under Modules\<category>\ModuleNNNNNNNNNN
        // without a Category value.
        [Fact]
        public void StatusQueries_ForProductWithoutCategoryValue_ReadItsCategoryKey()
        {
            using (var product = new RegisteredProduct())
            {
                // Only the Category value is removed; the category is still present in the key
                // path.
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(product.KeyPath, true))
                    key.DeleteValue("Category");
                var entry = EntryPointFor(product);

                Assert.Equal((int)ProductStartupStatus.NotActivatedAndNotTrial, entry.GetActivateStatus());
                Assert.Equal(1234, entry.GetProductID());
            }
        }

        [Fact]
        public void RegistrationNumber_IsMaskedOnlyForSkipNumbers_AndGivesNoLicenceWhileNotActivated()
        {
            using (var product = new RegisteredProduct())
            {
                var entry = EntryPointFor(product);
                string number;

                // The first number comes back as sixteen X characters and the second as stored.
                // Even with a number stored, there is still no licence while the product is not
                // activated.
                product.SetObtatoRegNo("1234001234567893");
                Assert.True(entry.GetObtatoRegNo(out number));
                Assert.Equal("XXXXXXXXXXXXXXXX", number);

                product.SetObtatoRegNo("1234051234567898");
                Assert.True(entry.GetObtatoRegNo(out number));
                Assert.Equal("1234051234567898", number);
                Assert.Equal(-1, entry.GetLicenseCount());
                Assert.Equal((int)ProductStartupStatus.NotActivatedAndNotTrial, entry.GetActivateStatus());
            }
        }

        [Fact]
        public void CenterDownload_WithCallback_ReportsErrorWhenCentreRefuses()
        {
            const string centreKey = @"Software\Obtato";
            // The port varies with the tick count so that runs side by side are less likely to
            // clash.
            int port = 18000 + Environment.TickCount % 1000;
            using (var product = new RegisteredProduct())
            using (var listener = new HttpListener())
            {
                listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
                listener.Start();
                string requested = null;
                // The server answers exactly one request, with status 403 and a fixed XML body,
                // and records the requested path.
                var server = new Thread(() =>
                {
                    HttpListenerContext context = listener.GetContext();
                    requested = context.Request.Url.PathAndQuery;
                    byte[] body = Encoding.UTF8.GetBytes("<CenterLogin><ObtatoAuth><result>200</result><reason>200</reason></ObtatoAuth></CenterLogin>");
                    context.Response.StatusCode = 403;
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                });
                server.Start();

                object oldUrl;
                // HKLM Software\Obtato is created if missing, and the previous CenterAuthUrl is
                // kept for the finally block.
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(centreKey))
                {
                    oldUrl = key.GetValue("CenterAuthUrl");
                    key.SetValue("CenterAuthUrl", "http://127.0.0.1:" + port);
                }
                try
                {
                    product.SetObtatoRegNo("1234051234567898");
                    var entry = EntryPointFor(product);
                    var statuses = new System.Collections.Concurrent.BlockingCollection<int>();

                    // True means the download was started; statuses arrive later through the
                    // callback, on another thread.
                    Assert.True(entry.StartCenterDownloadWithCallback(null, null,
                        Path.Combine(product.Folder, "faq.xml"), Path.Combine(product.Folder, "info.xml"),
                        false, 1234567, statuses.Add));

                    int first;
                    // Each status gets up to 30 seconds; an Error report is expected first, then
                    // Done.
                    Assert.True(statuses.TryTake(out first, 30000));
                    Assert.Equal((int)CenterDownloadStatus.Error, first);
                    int second;
                    Assert.True(statuses.TryTake(out second, 30000));
                    Assert.Equal((int)CenterDownloadStatus.Done, second);
                    // The request carries the stored registration number and the account number
                    // 1234567 passed above.
                    Assert.StartsWith("/msg/loginObtatoId.do?obtato_id=1234051234567898&account_num=1234567", requested);
                    Assert.False(File.Exists(Path.Combine(product.Folder, "faq.xml")));
                }
                finally
                {
                    using (RegistryKey key = Registry.LocalMachine.CreateSubKey(centreKey))
                    {
                        // If no URL was there before, the value is deleted, and a missing value
                        // raises no error.
                        if (oldUrl == null)
                            key.DeleteValue("CenterAuthUrl", false);
                        else
                            key.SetValue("CenterAuthUrl", oldUrl);
                    }
                    // The wait is bounded, because GetContext keeps blocking if no request ever
                    // arrived.
                    server.Join(5000);
                }
            }
        }

        // A task whose body throws, run on the base class's own worker thread.
        class FailingTask : ThreadTaskBase
        {
            protected override void ProcCore() { throw new InvalidOperationException("fails"); }
            public bool Start() { return StartThread(); }
            public ThreadStatus Status(int msec) { return GetThreadStatus(msec); }
        }

        [Fact]
        public void ATaskWhoseBodyThrowsEndsInError()
        {
            using (var task = new FailingTask())
            {
                Assert.True(task.Start());
                ThreadStatus status = ThreadStatus.THREAD_EXECUTEING;
                // The status is polled up to 50 times while it is still executing or untouched.
                for (int i = 0; i < 50 && (status == ThreadStatus.THREAD_EXECUTEING || status == ThreadStatus.THREAD_UNTOUCHED); i++)
                    status = task.Status(100);
                Assert.Equal(ThreadStatus.THREAD_ERROR, status);
            }
        }
    }
}
