using System;
using Obtato.YmUpdateBatch;

namespace YmUpdateBatchHost
{
    // Does what YmUpdateBatch's App.Application_Startup and Application_Exit do with AppFireworks,
    // minus the WPF Application that Mono lacks: the exit code is the AbortException's code, or 7.
    internal static class Program
    {
        private static int Main(string[] args)
        {
            AppFireworks works = null;
            try
            {
                works = new AppFireworks(args);
                works.Fire();
                return 0;
            }
            catch (AbortException error)
            {
                return (int)error.ExitCode;
            }
            catch (Exception)
            {
                return 7;
            }
            finally
            {
                if (works != null)
                    works.Dispose();
            }
        }
    }
}
