/*
 * Runs the message center's refresh on a worker thread. An automatic refresh runs only when the
 * scheduler's settings are due, and then records the run; a manual one always runs. One refresh
 * runs at a time: a request while one is running is dropped.
 */
namespace Obtato.MessageCenter.Client.Center
{
    using System;
    using System.Threading;
    using Obtato.MessageCenter.Client.Model;
    using Obtato.MessageCenter.Common.Schedule;

    internal class Refresher : IDisposable
    {
        /// <summary>
        /// 自動更新の確認間隔
        /// </summary>
        private static readonly TimeSpan CheckInterval = TimeSpan.FromMinutes(1);

        private readonly Scheduler scheduler;

        private readonly Action<RefreshMode> refresh;

        private int isRunning;

        private Timer timer;

        public Refresher(Scheduler scheduler, Action<RefreshMode> refresh)
        {
            this.scheduler = scheduler;
            this.refresh = refresh;
        }

        /// <summary>
        /// 自動更新を始めます。
        /// </summary>
        public void Start()
        {
            this.timer = new Timer(s => this.AsyncRefresh(RefreshMode.Automatic), null, TimeSpan.Zero, CheckInterval);
        }

        /// <summary>
        /// 更新を別スレッドで実行します。
        /// </summary>
        public void AsyncRefresh(RefreshMode mode)
        {
            ThreadPool.QueueUserWorkItem(s => this.Refresh(mode));
        }

        /// <summary>
        /// オンラインの場合だけ更新を別スレッドで実行します（接続状態の変化を検出したとき）。
        /// </summary>
        public void AsyncRefreshDetect(RefreshMode mode)
        {
            if (OnlineStatusWatcher.Instance.IsOnline)
            {
                this.AsyncRefresh(mode);
            }
        }

        /// <summary>
        /// 更新を実行します。自動更新でスケジュールの時刻に達していない場合と、実行中の場合は何もしません。
        /// </summary>
        /// <returns>実行した場合 true</returns>
        public bool Refresh(RefreshMode mode)
        {
            if (mode == RefreshMode.Automatic && !this.scheduler.IsScheduledTime())
            {
                return false;
            }

            if (Interlocked.Exchange(ref this.isRunning, 1) == 1)
            {
                return false;
            }

            try
            {
                this.scheduler.UpdateLastAccessDateTime();
                this.refresh(mode);
                return true;
            }
            finally
            {
                Interlocked.Exchange(ref this.isRunning, 0);
            }
        }

        public void Dispose()
        {
            if (this.timer != null)
            {
                this.timer.Dispose();
                this.timer = null;
            }
        }
    }
}
