using System;
using System.IO;
using System.Linq;
using Obtato.MessageCenter.Client.Center;
using Xunit;

namespace YmMcClient.Tests
{
    // The centre data a download leaves on disk: <dir>/<code>/info.xml and faq.xml.
    public class CenterDataTests : IDisposable
    {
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

            var data = ObtatoCenterData.LoadDirectory(Path.Combine(dir, "1206"), 1206, 0, 0);
            data.LoadFile();
            Assert.Equal(2, data.Info.Collection.Count);
        }

        [Fact]
        public void AutomaticConnectWaitsThreeHoursManualDoesNot()
        {
            DateTime now = new DateTime(2020, 1, 1, 12, 0, 0);
            ConnectionInfo.UpdateLastConnectDate(now);

            Assert.False(ConnectionInfo.CanConnect(RefreshMode.Automatic, now.AddHours(2)));
            Assert.True(ConnectionInfo.CanConnect(RefreshMode.Automatic, now.AddHours(3)));
            Assert.True(ConnectionInfo.CanConnect(RefreshMode.Manual, now.AddMinutes(1)));
        }
    }
}
