/*
 * Tests one upload round of the operation history against LoopbackWebApi, which collects each
 * posted batch. Round exposes the base class's protected steps in the order a round takes them:
 * pick the files, build the batches, then upload. Pointing the base URL at a "down/" path makes
 * uploads fail, so the tests can see which logs wait in the temp folder for a later round.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Obtato.IxroTo.OpeLog;
using Obtato.MessageCenter.Client.Log.Send;
using Xunit;

namespace YmMcClient.Tests
{
    // One upload round of the operation history: the log lines of a folder go to the collector as one
    // batch, and the operation logger writes where a round reads.
    public class BehaviorHistoryUploadTests : IDisposable
    {
        /// <summary>
        /// The key is static, so every test in this class shares one key, but it is fresh for each
        /// run, so parallel runs do not meet.
        /// </summary>
        private static readonly string Key = "mc-" + Guid.NewGuid().ToString("N");
        // The log folder (…\OpeLog\<key>) and where a round moves its files (%TEMP%\OpeLog\<key>).
        private readonly string dir = Path.Combine(Path.GetTempPath(), "mc-home", "OpeLog", Key);
        private readonly string temp = Path.Combine(Path.GetTempPath(), "OpeLog", Key);
        private readonly LoopbackWebApi collector = new LoopbackWebApi();

        private class Round : BehaviorHistoryUpload
        {
            public bool? Run(string path)
            {
                // Selecting the files comes first; CreateFile then reads them into batches,
                // starting from empty send data.
                this.GetUploadTargetFile(path);
                var batches = this.CreateFile(path, new SendData { SourceFiles = new List<FileInfo>(), BufferData = new StringBuilder(), JsonData = string.Empty });
                return this.UploadFile(path, batches);
            }

            // The folders a round of the upload reads: the logged-in user's, then NotLogin.
            public void RunEveryUserFolder()
            {
                // A round is run once for each folder key that GetSubDirKey returns.
                foreach (string key in this.GetSubDirKey()) this.Run(this.GetUploadTargetDir(key));
            }
        }

        public BehaviorHistoryUploadTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            collector.Dispose();
            Directory.Delete(dir, true);
            if (Directory.Exists(temp)) Directory.Delete(temp, true);
        }

        [Fact]
        public void ValidLinesOfAllLogsGoAsOneBatchAndTheLogsAreRemoved()
        {
            // a.log holds one JSON line, one non-JSON line and one blank line, and only JSON lines
            // may reach the batch.
            File.WriteAllText(Path.Combine(dir, "a.log"), "{\"LogID\":1}\r\nnot json\r\n\r\n");
            File.WriteAllText(Path.Combine(dir, "b.log"), "{\"LogID\":2}\r\n");

            bool? result = new Round().Run(dir);

            Assert.True(result);
            string batch = Assert.Single(collector.Collected);
            Assert.StartsWith("{\"Data\":[", batch);
            Assert.Contains("{\"LogID\":1}", batch);
            Assert.Contains("{\"LogID\":2}", batch);
            Assert.DoesNotContain("not json", batch);
            // A successful round leaves neither the log folder nor the temp folder holding files.
            Assert.Empty(Directory.GetFiles(dir));
            Assert.False(Directory.Exists(temp) && Directory.GetFiles(temp).Any());
        }

        [Fact]
        public void UnreachableCollectorKeepsTheLogsForTheNextRound()
        {
            File.WriteAllText(Path.Combine(dir, "a.log"), "{\"LogID\":1}\r\n");
            // The collector is redirected and then closed, so nothing can be collected and the log
            // waits in temp as a single file.
            LoopbackWebApi.SetBaseUrl(collector.Url + "down/");
            collector.Close();

            new Round().Run(dir);

            Assert.Empty(collector.Collected);
            Assert.Single(Directory.GetFiles(temp, "*.log"));
        }

        [Fact]
        public void ARecordOfTheOperationLoggerIsFoundAndSentByTheUpload()
        {
            var logger = new OperationLogger();
            logger.SetProductType(8u, 1);
            logger.WriteOpeLogDouble("LogID", 4);
            // Flushing before the round makes sure the record is on disk where GetSubDirKey's
            // folders point.
            logger.FlushOpeLog();

            new Round().RunEveryUserFolder();

            Assert.Contains(collector.Collected, r => r.Contains("\"LogID\":4"));
        }

        [Fact]
        public void JapaneseTextOfASplitLogIsSentIntactByALaterRound()
        {
            // Over one batch (838860 bytes), so the log is split into piece files that wait in the temp folder.
            File.WriteAllLines(Path.Combine(dir, "a.log"), Enumerable.Repeat("{\"LogID\":1,\"Name\":\"操作\",\"Note\":\"" + new string('x', 200) + "\"}", 4000), Encoding.GetEncoding("Shift_JIS"));
            // Each line is some 236 bytes in Shift_JIS, so 4000 lines come to about 944,000 bytes.
            // The first round fails on the "down/" URL and leaves the piece files behind.
            LoopbackWebApi.SetBaseUrl(collector.Url + "down/");
            new Round().Run(dir);

            // With the real URL back, this second round sends the pieces that were left waiting.
            LoopbackWebApi.SetBaseUrl(collector.Url);
            new Round().Run(dir);

            Assert.NotEmpty(collector.Collected);
            // Every collected batch must still hold the Japanese text, so splitting must not
            // garble the Shift_JIS characters.
            Assert.All(collector.Collected, batch => Assert.Contains("操作", batch));
        }
    }
}
