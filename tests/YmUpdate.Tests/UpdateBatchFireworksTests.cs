using System;
using System.IO;
using Obtato.IxroTo.BizLogic.Client;
using Obtato.IxroTo.BizLogic.OnlineUpdate;
using Obtato.YmUpdate.Services;
using Obtato.YmWorkflow.ProcessInterface;
using Obtato.YmWorkflow.Services;
using Obtato.YmWorkflow.UpdateFireworks;
using Xunit;

namespace YmUpdate.Tests
{
    public class UpdateBatchFireworksTests : IDisposable
    {
        private readonly TestProduct product = new TestProduct();
        private readonly string temp = Path.Combine(Path.GetTempPath(), "YmUpdateTestTemp" + Guid.NewGuid().ToString("N"));
        private readonly string oldTemp = Environment.GetEnvironmentVariable("TMPDIR");

        public UpdateBatchFireworksTests()
        {
            // The context file goes to the temp folder, so a folder of its own shows what is left.
            Directory.CreateDirectory(temp);
            Environment.SetEnvironmentVariable("TMPDIR", temp);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("TMPDIR", oldTemp);
            Directory.Delete(temp, true);
            product.Dispose();
        }

        private BatchExitCode FireBatch(Action beforeStart)
        {
            ClientInfo.Instance.Initialize();
            var fireworkContext = new FireworkContext(FireworkMode.OnlineUpdate, ClientInfo.Instance, product.Info)
            {
                UserSegment = Segment.C,
                UrlList = new UrlList { COUIF04020 = "file:///notice" },
                UpdateList = new UpdateList(new[] { new UpdateModuleInfo { module_id = 91001, module_name = "更新", required = 1, segment = "M", FileName = "m.exe", MSKBInfo = new MSKBInfo { MSKBName = "KB1" } } }),
            };
            WCFSecurityToken.SetToken("token");

            using (UpdateBatchContext context = UpdateBatchContext.Create(fireworkContext))
            {
                beforeStart();
                var fireworks = new UpdateBatchFireworks { BatchPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "YmUpdateBatchHost.exe") };
                return fireworks.Fire(context);
            }
        }

        // 008 writes the context file and starts the batch program; the host runs YmUpdateBatch's
        // start (AppFireworks) in its own process, since Mono has no WPF to run YmUpdateBatch.exe.
        // The batch reads the file (module list and token), the product and its mutex, and deletes
        // the file; then opening its progress window needs WPF, which fails here, and App's code
        // for a failure comes back.
        [Fact]
        public void TheBatchReadsTheContextFileDeletesItAndItsExitCodeComesBack()
        {
            BatchExitCode exitCode = FireBatch(() => { });

            Assert.Equal(BatchExitCode.SystemError, exitCode);
            Assert.Empty(Directory.GetFileSystemEntries(temp));
        }

        [Fact]
        public void AProductTheBatchCannotFindComesBackAsAnArgumentError()
        {
            BatchExitCode exitCode = FireBatch(() => product.Unregister());

            Assert.Equal(BatchExitCode.引数エラー検出, exitCode);
            Assert.Empty(Directory.GetFileSystemEntries(temp));
        }
    }
}
