/*
 * One shared gate decides whether a process may start now, allowing each file-and-arguments pair
 * at most once per interval.
 */
namespace Obtato.MessageCenter.Client
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;

    /// <summary>
    /// 同じプロセスを短い間隔で続けて起動しないようにする（同じファイルと引数は 3 秒に 1 回）
    /// </summary>
    public class ProcessStartLimitter
    {
        private static readonly TimeSpan Interval = TimeSpan.FromSeconds(3);

        private static readonly ProcessStartLimitter instance = new ProcessStartLimitter();

        private readonly Dictionary<string, DateTime> lastStarts = new Dictionary<string, DateTime>();

        public static ProcessStartLimitter Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// 起動してよいかどうか。よい場合は起動時刻を記録します。
        /// </summary>
        public bool CanStartProcess(ProcessStartInfo info)
        {
            // The key joins the file name and the arguments with a space, so "a" with "b c" and "a
            // b" with "c" share one key.
            string key = info.FileName + " " + info.Arguments;
            DateTime now = DateTime.UtcNow;
            lock (this.lastStarts)
            {
                DateTime last;
                // A denied call leaves the stored time unchanged, so the wait counts from the last
                // allowed start: a start allowed at 0 s is denied again at 2 s and allowed at 3 s.
                if (this.lastStarts.TryGetValue(key, out last) && now - last < Interval)
                {
                    return false;
                }

                this.lastStarts[key] = now;
                return true;
            }
        }
    }
}
