/*
 * Tests that SuggestWatcher.DoWork deletes the registration marker file under common application
 * data only when the TokenInfo file exists. Each test gets a fresh marker from the constructor,
 * and Dispose removes both the marker and the token file, so no test depends on files left by
 * another.
 */
using System;
using System.IO;
using Obtato.CommonApp.CCProxy.Communication.DataDef;
using Obtato.MessageCenter.Client;
using Xunit;

namespace YmMcClient.Tests
{
    // The registration program leaves a marker file; the watch removes it once the user has logged in before.
    public class SuggestWatcherTests : IDisposable
    {
        /// <summary>
        /// This is the fixed location the test expects DoWork to look at; the file's content does
        /// not matter.
        /// </summary>
        private readonly string marker = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Obtato", "MessageCenter", "sugyid", "yidlist.dat");

        public SuggestWatcherTests()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(marker));
            File.WriteAllText(marker, "x");
        }

        public void Dispose()
        {
            File.Delete(marker);
            File.Delete(TokenInfo.FileName);
        }

        [Fact]
        public void MarkerIsCleanedUpWhenTheUserHasLoggedInBefore()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(TokenInfo.FileName));
            // Only the token file's existence is set up here; its text is arbitrary.
            File.WriteAllText(TokenInfo.FileName, "token");

            SuggestWatcher.Instance.DoWork();

            Assert.False(File.Exists(marker));
        }

        [Fact]
        public void MarkerStaysWhenNoLoginIsKnown()
        {
            // Deleted explicitly, in case an earlier run left a token file that would make DoWork
            // remove the marker.
            File.Delete(TokenInfo.FileName);

            SuggestWatcher.Instance.DoWork();

            Assert.True(File.Exists(marker));
        }
    }
}
