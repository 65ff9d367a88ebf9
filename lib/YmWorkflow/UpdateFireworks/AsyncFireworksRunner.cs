/*
 * Runs each firework's Fire in array order on a BackgroundWorker, with all of them sharing one
 * context. When the loop ends it raises Completed with that same context.
 */
using System;
using System.ComponentModel;

namespace Obtato.YmWorkflow.UpdateFireworks
{
    /// <summary>
    /// 花火をワーカースレッドで順に実行し、終わったら呼び出し元のスレッドで Completed を通知します。
    /// 中断されるか例外が起きたら残りは実行しません(例外は FireworkContext.Error に記録します)。
    /// </summary>
    public class AsyncFireworksRunner
    {
        public event EventHandler<FireworkContext> Completed;

        public void AsyncExecute(FireworkContext context, FireworksBase[] fireworks)
        {
            var worker = new BackgroundWorker();
            worker.DoWork += (s, e) =>
            {
                foreach (FireworksBase firework in fireworks)
                {
                    // IsAborted is checked before each firework, so a firework that calls Abort
                    // stops every later one.
                    if (context.IsAborted)
                        break;
                    firework.Fire(context);
                }
            };
            worker.RunWorkerCompleted += (s, e) =>
            {
                worker.Dispose();
                // An exception ends the loop, and only then is Error overwritten; otherwise any
                // Error set by a firework is kept.
                if (e.Error != null)
                    context.Error = e.Error;
                var handler = Completed;
                if (handler != null)
                    handler(this, context);
            };
            worker.RunWorkerAsync();
        }
    }
}
