using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Microsoft.Win32;
using Obtato.CommonApp.CCProxy.Communication.Communicate;

namespace YmMcClient.Tests
{
    // A web API on this machine that the client's web calls are pointed at: it keeps each request as
    // "<path> <body>" and answers with the JSON given for its path (empty otherwise).
    internal sealed class LoopbackWebApi : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        public readonly List<string> Received = new List<string>();
        public readonly Dictionary<string, string> Answers = new Dictionary<string, string>();
        public readonly string Url;

        public LoopbackWebApi()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Url = "http://localhost:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            listener.Prefixes.Add(Url);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
            SetBaseUrl(Url);
        }

        public static void SetBaseUrl(string url)
        {
            using (var key = Registry.CurrentUser.CreateSubKey(WebApiClient.SettingsKey))
            {
                key.SetValue("BaseUrl", url);
            }
        }

        private void Serve()
        {
            try
            {
                while (listener.IsListening)
                {
                    var context = listener.GetContext();
                    string path = context.Request.Url.AbsolutePath, answer;
                    using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                    {
                        lock (Received) Received.Add(path + " " + reader.ReadToEnd());
                    }
                    byte[] body = Encoding.UTF8.GetBytes(Answers.TryGetValue(path, out answer) ? answer : string.Empty);
                    context.Response.OutputStream.Write(body, 0, body.Length);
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

        public void Close()
        {
            listener.Close();
        }

        public void Dispose()
        {
            Close();
            Registry.CurrentUser.DeleteSubKeyTree(WebApiClient.SettingsKey, false);
        }
    }
}
