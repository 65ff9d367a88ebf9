using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Microsoft.Win32;
using Obtato.CommonApp.CCProxy.Communication.Communicate;
using Obtato.MessageCenter.Client.Log.Send;
using Xunit;

namespace YmMcClient.Tests
{
    // One upload round of the operation history: the log lines of a folder go to the collector as one batch.
    public class BehaviorHistoryUploadTests : IDisposable
    {
        private static readonly string Key = "mc-" + Guid.NewGuid().ToString("N");
        // The log folder (…\OpeLog\<key>) and where a round moves its files (%TEMP%\OpeLog\<key>).
        private readonly string dir = Path.Combine(Path.GetTempPath(), "mc-home", "OpeLog", Key);
        private readonly string temp = Path.Combine(Path.GetTempPath(), "OpeLog", Key);
        private readonly HttpListener collector = new HttpListener();
        private readonly List<string> received = new List<string>();
        private readonly string baseUrl;

        private class Round : BehaviorHistoryUpload
        {
            public bool? Run(string path)
            {
                this.GetUploadTargetFile(path);
                var batches = this.CreateFile(path, new SendData { SourceFiles = new List<FileInfo>(), BufferData = new StringBuilder(), JsonData = string.Empty });
                return this.UploadFile(path, batches);
            }
        }

        public BehaviorHistoryUploadTests()
        {
            Directory.CreateDirectory(dir);
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            baseUrl = "http://localhost:" + port + "/";
            collector.Prefixes.Add(baseUrl);
            collector.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        private void Serve()
        {
            try
            {
                while (collector.IsListening)
                {
                    var context = collector.GetContext();
                    using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                    {
                        lock (received) received.Add(context.Request.Url.AbsolutePath + " " + reader.ReadToEnd());
                    }
                    context.Response.StatusCode = 200;
                    context.Response.Close();
                }
            }
            catch (HttpListenerException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }

        public void Dispose()
        {
            collector.Close();
            Registry.CurrentUser.DeleteSubKeyTree(WebApiClient.SettingsKey, false);
            Directory.Delete(dir, true);
            if (Directory.Exists(temp)) Directory.Delete(temp, true);
        }

        private void SetCollector(string url)
        {
            using (var key = Registry.CurrentUser.CreateSubKey(WebApiClient.SettingsKey))
            {
                key.SetValue("BaseUrl", url);
            }
        }

        [Fact]
        public void ValidLinesOfAllLogsGoAsOneBatchAndTheLogsAreRemoved()
        {
            SetCollector(baseUrl);
            File.WriteAllText(Path.Combine(dir, "a.log"), "{\"LogID\":1}\r\nnot json\r\n\r\n");
            File.WriteAllText(Path.Combine(dir, "b.log"), "{\"LogID\":2}\r\n");

            bool? result = new Round().Run(dir);

            Assert.True(result);
            string batch = Assert.Single(received);
            Assert.StartsWith("/collector {\"Data\":[", batch);
            Assert.Contains("{\"LogID\":1}", batch);
            Assert.Contains("{\"LogID\":2}", batch);
            Assert.DoesNotContain("not json", batch);
            Assert.Empty(Directory.GetFiles(dir));
            Assert.False(Directory.Exists(temp) && Directory.GetFiles(temp).Any());
        }

        [Fact]
        public void UnreachableCollectorKeepsTheLogsForTheNextRound()
        {
            File.WriteAllText(Path.Combine(dir, "a.log"), "{\"LogID\":1}\r\n");
            SetCollector(baseUrl + "down/");
            collector.Close();

            new Round().Run(dir);

            Assert.Empty(received);
            Assert.Single(Directory.GetFiles(temp, "*.log"));
        }
    }
}
