using System;
using System.IO;
using System.Linq;
using Obtato.CommonApp.CCProxy.Communication.Communicate;
using Obtato.CommonApp.CCProxy.Communication.DataDef;
using Obtato.MessageCenter.Client.Model;
using Xunit;

namespace YmMcClient.Tests
{
    // The home page's messages: the centre messages and the user's portal messages come from the
    // web API, and the ones the user reads come back read on the next fetch.
    public class MessageTests : IDisposable
    {
        private readonly LoopbackWebApi api = new LoopbackWebApi();

        public void Dispose()
        {
            AppModel.Singleton.Logout();
            api.Dispose();
        }

        [Fact]
        public void MessagesAreFetchedReadMarksKeptAndAFailedFetchLeavesNone()
        {
            File.WriteAllText(Path.Combine(api.Folder, "delivery.json"), "[{\"id\":7,\"title\":\"News\",\"product_id\":[1206],\"MessageType\":1}]");
            File.WriteAllText(Path.Combine(api.Folder, "mypage.json"), "[{\"Id\":\"m1\",\"Title\":\"お知らせ\"},{\"Id\":\"m2\",\"Title\":\"他の人宛て\",\"UserId\":\"u2\"}]");
            AppModel.Singleton.Login(new LoginInfo { UserId = "u1", TokenInfo = new TokenInfo { AccessToken = "t1" } });
            var centre = new ObtatoMessageModel();
            var portal = new MyPageMessageModel();
            centre.Refresh();
            portal.Refresh();
            Assert.Equal(WAStatusCode.Success, centre.LastStatusCode);
            Assert.Equal(1206, Assert.Single(centre.Messages).product_id.Single());
            Assert.False(centre.Messages[0].IsAlreadyRead);

            // The user reads both: the portal message through the model, the centre one as the home page sends it.
            MessageReadSender.Singleton.Start();
            Assert.Single(portal.Messages).IsMessageRead = true;
            MessageReadSender.Singleton.Send(7);
            MessageReadSender.Singleton.Stop();
            centre.Refresh();
            portal.Refresh();

            Assert.True(Assert.Single(centre.Messages).IsAlreadyRead);
            Assert.True(Assert.Single(portal.Messages).IsMessageRead);

            api.Close();
            centre.Refresh();
            Assert.Equal(WAStatusCode.NETWORKERROR, centre.LastStatusCode);
            Assert.Null(centre.Messages);
        }
    }
}
