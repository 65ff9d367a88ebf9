using System;
using System.Linq;
using Obtato.CommonApp.CCProxy.Communication.Communicate;
using Obtato.CommonApp.CCProxy.Communication.DataDef;
using Obtato.MessageCenter.Client.Model;
using Xunit;

namespace YmMcClient.Tests
{
    // The home page's messages: the centre messages and the portal messages come from the web API,
    // and a portal message the user reads goes back to it as read.
    public class MessageTests : IDisposable
    {
        private readonly LoopbackWebApi api = new LoopbackWebApi();

        public void Dispose()
        {
            AppModel.Singleton.Logout();
            api.Dispose();
        }

        [Fact]
        public void CentreMessagesAreFetchedAndAFailedFetchLeavesNone()
        {
            api.Answers["/deliverymessage"] = "[{\"id\":7,\"title\":\"News\",\"url_link\":\"http://localhost/7\",\"product_id\":[1206],\"MessageType\":1,\"IsAlreadyRead\":true}]";
            var model = new ObtatoMessageModel();

            model.Refresh();

            Assert.Equal(WAStatusCode.Success, model.LastStatusCode);
            var message = Assert.Single(model.Messages);
            Assert.Equal(7, message.id);
            Assert.Equal(1206, message.product_id.Single());
            Assert.True(message.IsAlreadyRead);

            LoopbackWebApi.SetBaseUrl(api.Url + "down/");
            api.Close();
            model.Refresh();

            Assert.Equal(WAStatusCode.NETWORKERROR, model.LastStatusCode);
            Assert.Null(model.Messages);
        }

        [Fact]
        public void ReadingAnUnreadPortalMessageSendsItsReadMark()
        {
            api.Answers["/uinfomyportal"] = "{\"Code\":\"OK\",\"Messages\":[{\"Id\":\"p1\",\"Title\":\"A\",\"IsRead\":false},{\"Id\":\"p2\",\"Title\":\"B\",\"IsRead\":true}]}";
            AppModel.Singleton.Login(new LoginInfo { UserId = "u1", TokenInfo = new TokenInfo { AccessToken = "token" } });
            var model = new MyPageMessageModel();
            model.Refresh();

            MessageReadSender.Singleton.Start();
            foreach (var message in model.Messages) message.IsMessageRead = true;
            MessageReadSender.Singleton.Stop();

            Assert.Contains("/messageread {\"ids\":[],\"personalIds\":[\"p1\"]}", api.Received);
        }
    }
}
