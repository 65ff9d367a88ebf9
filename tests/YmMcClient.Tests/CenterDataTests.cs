/*
 * Tests the message centre's on-disk data and its download. XML written into per-code folders
 * under a temp directory is read back by ObtatoInfo, ObtatoFAQ and ObtatoCenterData.
 * ConnectionInfo's last-connect date is checked against automatic and manual refreshes. The
 * download test runs a two-request HttpListener on loopback and points the CenterAuthUrl registry
 * value at it. It builds the product entry point inside the download wrapper's AppDomain through
 * EntryPointMaker, then calls CenterDownloadStatusReceiver.Download twice. Dispose removes the
 * temp folder and the connect-info file after each test.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Threading;
using Microsoft.Win32;
using Obtato.MessageCenter.Client.Center;
using Obtato.MessageCenter.Client.Center.Proxy;
using Obtato.YmActivate;
using YmActivate.Tests;
using Xunit;

namespace YmMcClient.Tests
{
    // The centre data a download leaves on disk: <dir>/<code>/info.xml and faq.xml.
    public class CenterDataTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets its own folder under the temp path, named with a 32-hex-digit
        /// GUID, so repeated or parallel runs never share files.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "mc-center-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
            File.Delete(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Obtato", "MessageCenter", "CenterConnectInfo.dat"));
        }

        private void Write(string code, string file, string xml)
        {
            Directory.CreateDirectory(Path.Combine(dir, code));
            File.WriteAllText(Path.Combine(dir, code, file), xml);
        }

        [Fact]
        public void InformationAndFaqOfEachProductFolderAreRead()
        {
            // The first message has a numeric id and a two-digit-year date with dashes, the second
            // a non-numeric id and a slash date; the assertions below expect 12, null and both
            // dates read.
            Write("1206", ObtatoInfo.FileName,
                "<ObtatoMessage><ObtatoInfoMessage>" +
                "<message><messageId>12</messageId><releaseDate>16-03-01</releaseDate><status>1</status><title>News</title><url>http://localhost/n</url></message>" +
                "<message><messageId>x</messageId><releaseDate>2016/04/02</releaseDate><status>2</status><title>Other</title><url>http://localhost/o</url></message>" +
                "</ObtatoInfoMessage></ObtatoMessage>");
            Write("1206", ObtatoFAQ.FileName,
                "<ObtatoMessage><ObtatoFAQMessage>" +
                "<message><productType>K</productType><number>7</number><status>0</status><title>Q</title><url>http://localhost/q</url></message>" +
                "</ObtatoFAQMessage><allListUrl>http://localhost/all</allListUrl></ObtatoMessage>");
            Directory.CreateDirectory(Path.Combine(dir, "abcd"));

            var info = Assert.Single(ObtatoInfo.LoadDirectory(dir));
            var messages = info.Collection.ToList();
            Assert.Equal(12L, messages[0].ID);
            Assert.Equal(new DateTime(2016, 3, 1), messages[0].ReleaseDate);
            Assert.Equal("News", messages[0].Title);
            Assert.Null(messages[1].ID);
            Assert.Equal(new DateTime(2016, 4, 2), messages[1].ReleaseDate);

            var faq = Assert.Single(ObtatoFAQ.LoadDirectory(dir));
            Assert.Equal("http://localhost/all", faq.AllListUrl);
            Assert.Equal(7L, Assert.Single(faq.Collection).ID);

            // Loads the 1206 folder directly rather than scanning; Info is read after LoadFile,
            // which here yields both messages.
            var data = ObtatoCenterData.LoadDirectory(Path.Combine(dir, "1206"), 1206, 0, 0);
            data.LoadFile();
            Assert.Equal(2, data.Info.Collection.Count);
        }

        [Fact]
        public void AutomaticConnectWaitsThreeHoursManualDoesNot()
        {
            DateTime now = new DateTime(2020, 1, 1, 12, 0, 0);
            ConnectionInfo.UpdateLastConnectDate(now);

            // With the last connect at 12:00, an automatic refresh at 14:00 is refused and one at
            // exactly 15:00 allowed, so the three-hour bound is inclusive; a manual refresh one
            // minute later is allowed.
            Assert.False(ConnectionInfo.CanConnect(RefreshMode.Automatic, now.AddHours(2)));
            Assert.True(ConnectionInfo.CanConnect(RefreshMode.Automatic, now.AddHours(3)));
            Assert.True(ConnectionInfo.CanConnect(RefreshMode.Manual, now.AddMinutes(1)));
        }

        // Made inside the download's AppDomain. Mono cannot run ProxyEntryPoint's constructor (it
        // names WPF types), so the product's entry point is made without it and given to the
        // wrapper that ProxyEntryPointDomainWrapper.Initialize would create there.
        public class EntryPointMaker : MarshalByRefObject
        {
            public object Make(string exePath)
            {
                const BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance;
                // GetUninitializedObject makes the object without running any constructor, so
                // every field stays null or zero except those set here by reflection.
                var entry = FormatterServices.GetUninitializedObject(typeof(ProxyEntryPoint));
                typeof(ProxyEntryPoint).GetField("productInfo", flags).SetValue(entry, new Obtato.IxroTo.BizLogic.ProductApp.ProductInfo(exePath));
                var wrapper = FormatterServices.GetUninitializedObject(typeof(ProxyEntryPointWrapper));
                typeof(ProxyEntryPointWrapper).GetField("instance", flags).SetValue(wrapper, entry);
                typeof(ProxyEntryPointWrapper).GetMethod("GetProxyEntryPointMethod", flags).Invoke(wrapper, new object[] { typeof(ProxyEntryPoint) });
                return wrapper;
            }
        }

        // A refresh's download for one product, against a centre on localhost that first refuses and
        // then answers with one news item: each status comes back across the AppDomain once that
        // download has ended.
        [Fact]
        public void DownloadThroughTheStartupDomainWaitsForTheCentreData()
        {
            // TickCount can be negative, so TickCount % 1000 lies in -999..999 and the port
            // between 18001 and 19999; for example, 5123456 gives 19456.
            int port = 19000 + Environment.TickCount % 1000;
            using (var product = new RegisteredProduct())
            using (var listener = new HttpListener())
            {
                listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
                listener.Start();
                var server = new Thread(() =>
                {
                    // Serves two requests in order, 403 then 200, each with the same body; the two
                    // Download calls below meet them in that order.
                    foreach (int code in new[] { 403, 200 })
                    {
                        HttpListenerContext context;
                        // Disposing the listener at the end of its using block stops it, and a
                        // blocked GetContext then throws HttpListenerException, so the thread can
                        // end early.
                        try { context = listener.GetContext(); }
                        catch (HttpListenerException) { return; } // the test ended without this request
                        context.Response.StatusCode = code;
                        byte[] body = Encoding.UTF8.GetBytes("<CenterLogin><ObtatoAuth><result>100</result></ObtatoAuth>" +
                            "<FAQ><ObtatoMessage><ObtatoFAQMessage/><allListUrl>http://localhost/all</allListUrl></ObtatoMessage></FAQ>" +
                            "<Info><ObtatoMessage><ObtatoInfoMessage><message><messageId>5</messageId><releaseDate>2020/01/02</releaseDate>" +
                            "<status>1</status><title>News</title><url>http://localhost/n</url></message></ObtatoInfoMessage></ObtatoMessage></Info></CenterLogin>");
                        context.Response.OutputStream.Write(body, 0, body.Length);
                        context.Response.Close();
                    }
                });
                server.Start();
                // Points the centre's auth URL, in the local machine registry, at the listener;
                // the finally block removes the value again.
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"Software\Obtato"))
                {
                    key.SetValue("CenterAuthUrl", "http://127.0.0.1:" + port);
                }

                int refused, status;
                try
                {
                    using (var proxy = new ProxyEntryPointDomainWrapper(product.Folder))
                    {
                        // The wrapper's private AppDomain is read so EntryPointMaker can be
                        // created inside it; as a MarshalByRefObject it comes back as a proxy, and
                        // Make runs in that domain.
                        var domain = (AppDomain)typeof(ProxyEntryPointDomainWrapper).GetField("domain", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(proxy);
                        var maker = (EntryPointMaker)domain.CreateInstanceFromAndUnwrap(typeof(EntryPointMaker).Assembly.Location, typeof(EntryPointMaker).FullName);
                        typeof(ProxyEntryPointDomainWrapper).GetField("instance", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(proxy, maker.Make(product.ExePath));

                        refused = CenterDownloadStatusReceiver.Download(proxy, product.Folder);
                        status = CenterDownloadStatusReceiver.Download(proxy, product.Folder);
                    }
                }
                finally
                {
                    using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"Software\Obtato"))
                    {
                        key.DeleteValue("CenterAuthUrl", false);
                    }
                    // Waits at most five seconds for the server thread; a thread still waiting on
                    // GetContext ends when the listener is disposed.
                    server.Join(5000);
                }

                // The refused download is expected to report -400 and the answered one 0, which is
                // then passed as the status when the saved data is loaded.
                Assert.Equal(-400, refused);
                Assert.Equal(0, status);
                var data = ObtatoCenterData.LoadDirectory(product.Folder, 1206, 0, status);
                data.LoadFile();
                Assert.Equal("News", Assert.Single(data.Info.Collection).Title);
                Assert.Equal("http://localhost/all", data.FAQ.AllListUrl);
            }
        }
    }
}
