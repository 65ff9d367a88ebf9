using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Microsoft.Win32;
using Obtato.CommonApp.CCProxy.Communication.Communicate;
using Obtato.CommonApp.WebApi.StandIn;

namespace YmMcClient.Tests
{
    // The web API stand-in (stubs/WebApiServer) on this machine, answering from a folder of its own,
    // with the client's BaseUrl pointed at it.
    internal sealed class LoopbackWebApi : IDisposable
    {
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "mc-webapi-" + Guid.NewGuid().ToString("N"));
        public readonly string Url;
        private readonly WebApiServer server;

        public LoopbackWebApi()
        {
            Directory.CreateDirectory(Folder);
            // Binding to port 0 lets the system pick a free port; the probe is stopped so that
            // WebApiServer can bind that port itself.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            server = new WebApiServer(Folder, port);
            Url = "http://localhost:" + port + "/";
            SetBaseUrl(Url);
        }

        public static void SetBaseUrl(string url)
        {
            using (var key = Registry.CurrentUser.CreateSubKey(WebApiClient.SettingsKey))
            {
                key.SetValue("BaseUrl", url);
            }
        }

        /// <summary>The collector uploads the server has stored, one a line.</summary>
        public string[] Collected
        {
            get
            {
                string path = Path.Combine(Folder, "collector.log");
                // Before any upload the log file does not exist, and an empty array is returned
                // instead.
                return File.Exists(path) ? File.ReadAllLines(path) : new string[0];
            }
        }

        public void Close()
        {
            server.Dispose();
        }

        public void Dispose()
        {
            Close();
            Registry.CurrentUser.DeleteSubKeyTree(WebApiClient.SettingsKey, false);
            Directory.Delete(Folder, true);
        }
    }
}
