using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Microsoft.Win32;
using Obtato.CommonApp.CCProxy.Communication.Communicate;
using Obtato.CommonApp.CCProxy.Communication.DataDef;
using Obtato.CommonApp.WebApi.StandIn;
using Obtato.MessageCenter.Client.Model;
using Xunit;

namespace YmMcClient.Tests
{
    // My Page messages from the web API stand-in: the user's own are shown, and one marked read
    // comes back read on the next fetch.
    public class MyPageMessageTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "mc-webapi-" + Guid.NewGuid().ToString("N"));
        private readonly WebApiServer server;

        public MyPageMessageTests()
        {
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "mypage.json"), "[{\"Id\":\"m1\",\"Title\":\"お知らせ\",\"Url\":\"http://localhost/m1\"},{\"Id\":\"m2\",\"Title\":\"他の人宛て\",\"UserId\":\"u2\"}]");
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            server = new WebApiServer(folder, port);
            using (var key = Registry.CurrentUser.CreateSubKey(WebApiClient.SettingsKey)) key.SetValue("BaseUrl", "http://localhost:" + port + "/");
            AppModel.Singleton.Login(new LoginInfo { UserId = "u1", TokenInfo = new TokenInfo { AccessToken = "t1" } });
        }

        public void Dispose()
        {
            AppModel.Singleton.Logout();
            server.Dispose();
            Registry.CurrentUser.DeleteSubKeyTree(WebApiClient.SettingsKey, false);
            Directory.Delete(folder, true);
        }

        [Fact]
        public void UsersMessagesAreFetchedAndAReadMarkIsKept()
        {
            var model = new MyPageMessageModel();
            model.Refresh();
            var message = Assert.Single(model.Messages);
            Assert.Equal("m1", message.Id);
            Assert.False(message.IsMessageRead);

            MessageReadSender.Singleton.Start();
            MessageReadSender.Singleton.PersonalSend(message.Id);
            MessageReadSender.Singleton.Stop();
            model.Refresh();

            Assert.True(Assert.Single(model.Messages).IsMessageRead);
        }
    }
}
