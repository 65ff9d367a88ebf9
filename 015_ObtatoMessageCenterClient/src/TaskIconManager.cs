/*
 * Keeps a system tray icon's picture, tooltip text and visibility in step with two separate
 * states. The base state follows online and offline changes. The notify state is raised by
 * new-arrival notices and cleared by any mouse press on the icon. Setting either state property
 * pushes the matching icon and text straight to the NotifyIcon, but while a notify state is active
 * the base icon and text are only stored, not shown. New-arrival states start the nested Animation
 * helper, which switches between two icons on a background thread for 30 seconds at 500 ms steps.
 * A balloon click asks the host's window manager to show its window.
 */
using System;
using System.Drawing;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Obtato.MessageCenter.Client.Files;
using Obtato.MessageCenter.Client.Log;
using Obtato.MessageCenter.Client.Model;
using Properties = Obtato.MessageCenter.Client.Properties;


namespace Obtato.MessageCenter.Client
{
    /// <summary>
    /// タスクトレイアイコンのアイコン変更・表示状態を管理するクラスです。
    /// </summary>
    internal class TaskIconManager
    {
        // 管理するアイコンを格納した配列
        private static readonly Icon[] IconCollection =
                                new Icon[]{ Properties.Resources.mcNotify_Normal
                                          , Properties.Resources.mcNotify_NoConnection
                                          , Properties.Resources.mcNotify_New
                                          , Properties.Resources.mcNotify_NewFlash
                                          , Properties.Resources.mcNotify_Important
                                          , Properties.Resources.mcNotify_ImportantFlash
                                           };

        // フォーカス処理のため、保持しておく
        private Host host;

        // タスクトレイアイコン
        private NotifyIcon notifyIcon;

        // タスクトレイアイコンの基本状態
        private BaseTaskIconState baseState = default(BaseTaskIconState);

        // タスクトレイアイコンの通知状態
        private NotifyTaskIconState notifyState = default(NotifyTaskIconState);

        // アニメーション制御クラス
        private Animation animation = null;

        /// <summary>
        /// TaskIconManagerクラスの新しいインスタンスを初期化します。
        /// </summary>
        public TaskIconManager(Host host, NotifyIcon notifyIcon)
        {
            this.host = host;

            OnlineStatusWatcher.Instance.IsOnlineChanged += new EventHandler<IsOnlineChangedEventArgs>(IsOnlineChenged);
            this.notifyIcon = notifyIcon;
            this.animation = new Animation(this.notifyIcon);
            this.notifyIcon.MouseDown += new MouseEventHandler(NotifyIcon_MouseDown);
            this.notifyIcon.BalloonTipClicked += new EventHandler(NotifyIcon_BalloonTipClicked);
            // Starts as false so balloon tips are shown until some caller sets the flag.
            this.LoginErrFlg = false;
            // Must run after notifyIcon is assigned, because the BaseState setter it triggers
            // writes the icon, text and visibility of notifyIcon; notifyState is still None here,
            // so the base tooltip text is applied.
            InitializeIconState();
        }

        /// <summary>
        /// タスクトレイアイコンの基本状態を取得、設定します。
        /// </summary>
        internal BaseTaskIconState BaseState
        {
            get { return this.baseState; }
            set
            {
                // Any value other than Normal or Offline leaves BaseIcon unchanged. The icon is
                // always made visible at the end, so this setter also re-shows the icon after
                // UnsetIcon.
                this.baseState = value;
                // The indexes follow the order of IconCollection (0 normal, 1 no connection), so
                // reordering that array changes which picture each state shows.
                switch (this.baseState)
                {
                    case BaseTaskIconState.Normal:
                        this.BaseIcon = TaskIconManager.IconCollection[0];
                        break;
                    case BaseTaskIconState.Offline:
                        this.BaseIcon = TaskIconManager.IconCollection[1];
                        break;
                }

                SetUnnotifyIconTooltipText();
                this.notifyIcon.Visible = true;
            }
        }

        /// <summary>
        /// タスクトレイアイコンの通知状態を取得、設定します。
        /// </summary>
        internal NotifyTaskIconState NotifyState
        {
            get { return this.notifyState; }
            set
            {
                // The new value is stored before the switch so that SetUnnotifyIconTooltipText
                // sees it.
                this.notifyState = value;

                switch (this.notifyState)
                {
                    case NotifyTaskIconState.None:
                        // Cancelling only sets a flag; the background loop notices it on its next
                        // pass, at most one interval later, and then returns without writing its
                        // fixed icon.
                        this.animation.Cancel();
                        this.notifyIcon.Icon = this.BaseIcon;
                        SetUnnotifyIconTooltipText();
                        break;
                    case NotifyTaskIconState.AllNewer:
                        // Only the icon is changed here; NotifyNewArrival sets the tooltip text
                        // and balloon after this returns.
                        SetAllNewerNotifyIcon(true);
                        break;
                    case NotifyTaskIconState.ImportantNewer:
                        SetImportantNewerNotifyIcon(true);
                        break;
                }

                this.notifyIcon.Visible = true;
            }
        }

        /// <summary>
        /// 基本状態時のアイコンを取得、設定します。
        /// </summary>
        private Icon BaseIcon { get; set; }


        public bool LoginErrFlg { get; set; }

        /// <summary>
        /// アイコンを非表示にします。
        /// </summary>
        internal void UnsetIcon()
        {
            this.notifyIcon.Visible = false;
        }

        /// <summary>
        /// 新着メッセージを通知します。
        /// </summary>
        internal void NotifyNewArrival(NewArrival newArrival)
        {
            int count;
            // A level of 2 counts only important notices, and any other value counts all of them.
            // For example, with 0 important and 3 total, level 2 gives count 0 and clears the
            // notify state, while level 1 sets AllNewer with the title count 3.
            if (ConfigFile.Instance.Notification.Level == 2)
            {
                // 重要な情報のみ
                count = newArrival.ImportantInfoCount;
                if (0 < count)
                {
                    this.NotifyState = NotifyTaskIconState.ImportantNewer;
                }
            }
            else
            {
                // すべての情報
                count = newArrival.TotalInfoCount;
                if (0 < count)
                {
                    this.NotifyState = NotifyTaskIconState.AllNewer;
                }
            }
            // The count comes from the branch chosen above, so zero or a negative count clears any
            // blinking or new-arrival icon that is already shown.
            if (0 < count)
            {
                string toolTipTitle = string.Format("ミライから新着のお知らせがあります（{0}件）", count);
                StringBuilder toolTipText = new StringBuilder();
                toolTipText.Append(newArrival.BalloonMessage);
               
                notifyIcon.Text = toolTipTitle;
                
                // When LoginErrFlg is true, only the balloon is suppressed; the icon state and
                // tooltip title still change.
                if (this.LoginErrFlg == false)
                {
                    notifyIcon.ShowBalloonTip(30000, toolTipTitle, toolTipText.ToString(), newArrival.Icon);    // バルーンチップも表示
                }
            }
            else
            {
                //  通知状態を解除
                this.NotifyState = NotifyTaskIconState.None;
            }
        }

        /// <summary>
        /// 通信エラー発生
        /// </summary>
        internal void LoginError()
        {
            // Shown whatever the value of LoginErrFlg, and neither the icon state nor the flag is
            // changed.
            notifyIcon.ShowBalloonTip(30000, Properties.Resources.L61400_12, Properties.Resources.L61400_13, ToolTipIcon.Error);
        }

        /// <summary>
        /// アイコンの状態を初期化します。
        /// </summary>
        private void InitializeIconState()
        {
            // Reads the current status once so the first icon matches the connection before any
            // change event arrives.
            bool online = OnlineStatusWatcher.Instance.IsOnline;
            this.BaseState = online ? BaseTaskIconState.Normal : BaseTaskIconState.Offline;
            if (!online)
            {
                // The warning is logged only when the program starts offline; later changes go
                // through IsOnlineChenged without logging.
                Logger.Instance.Warn(new MaintenanceCode(61400, 1001), Properties.Resources.L61400_1001, null);
            }
        }

        /// <summary>
        /// 通知中でないときアイコンの説明文を設定します。
        /// </summary>
        private void SetUnnotifyIconTooltipText()
        {
            // While a notification is active nothing is written, so a base-state change at that
            // time only updates BaseIcon. That icon appears when the notify state returns to None.
            if(this.notifyState == NotifyTaskIconState.None)
            {
                this.notifyIcon.Icon = this.BaseIcon;

                switch (this.baseState)
                {
                    case BaseTaskIconState.Normal:
                        this.notifyIcon.Text = "ミライ マイポータル";
                        break;
                    case BaseTaskIconState.Offline:
                        this.notifyIcon.Text = "ネットワーク接続がありません";
                        break;
                }
            }
        }

        /// <summary>
        /// すべての情報アイコン表示に変更します。
        /// </summary>
        /// <param name="isAnimation">点滅表示の有無</param>
        private void SetAllNewerNotifyIcon(bool isAnimation)
        {
            // With animation, the icon switches between indexes 2 and 3 every 500 ms for 30
            // seconds, about 60 frames, and then stays on index 2.
            if (isAnimation)
            {
                Icon[] animIcons = new Icon[]{ TaskIconManager.IconCollection[2]
                                             , TaskIconManager.IconCollection[3]
                                              };
                this.animation.Execute(animIcons, TaskIconManager.IconCollection[2], new TimeSpan(0, 0, 30), new TimeSpan(0, 0, 0, 0, 500));
            }
            else
            {
                this.notifyIcon.Icon = TaskIconManager.IconCollection[2];
            }
        }

        /// <summary>
        /// 重要な情報アイコン表示に変更します。
        /// </summary>
        /// <param name="isAnimation">点滅表示の有無</param>
        private void SetImportantNewerNotifyIcon(bool isAnimation)
        {
            // Same pattern as SetAllNewerNotifyIcon, using the important pair: it switches between
            // 4 and 5 and then stays on 4.
            if (isAnimation)
            {
                Icon[] animIcons = new Icon[]{ TaskIconManager.IconCollection[4]
                                             , TaskIconManager.IconCollection[5]
                                              };
                this.animation.Execute(animIcons, TaskIconManager.IconCollection[4], new TimeSpan(0, 0, 30), new TimeSpan(0, 0, 0, 0, 500));
            }
            else
            {
                this.notifyIcon.Icon = TaskIconManager.IconCollection[4];
            }
        }

        /// <summary>
        /// オンライン状態変更検知時の処理を行います。
        /// </summary>
        /// <param name="sender">イベント発行元</param>
        /// <param name="e">イベント引数</param>
        private void IsOnlineChenged(object sender, IsOnlineChangedEventArgs e)
        {
            // Only the base state changes; any active notification and its animation are left
            // running.
            this.BaseState = e.IsOnline ? BaseTaskIconState.Normal : BaseTaskIconState.Offline;
        }

        /// <summary>
        /// NotifyIconをクリック時の処理を行います。
        /// </summary>
        /// <param name="sender">イベント発行元</param>
        /// <param name="e">イベント引数</param>
        private void NotifyIcon_MouseDown(object sender, MouseEventArgs e)
        {
            // クリックされた時は条件に関わらず通知状態を解除
            this.NotifyState = NotifyTaskIconState.None;
        }

        /// <summary>
        /// バルーンチップのクリック時の処理を行います。
        /// </summary>
        /// <param name="sender">イベント発行元</param>
        /// <param name="e">イベント引数</param>
        private void NotifyIcon_BalloonTipClicked(object sender, EventArgs e)
        {
            // Opening the window does not clear the notify state; the MouseDown handler does that.
            this.host.WindowManager.ShowWindow();
        }

        /// <summary>
        /// アニメーション制御クラスです。
        /// </summary>
        private class Animation
        {
            // タスクトレイアイコン
            private NotifyIcon icon;

            // キャンセル有無
            private bool isCanceled = false;

            // 前回非同期処理の戻り値
            private IAsyncResult preAsyncResult;

            // スレッド排他制御用ロックオブジェクト
            private object lockObject = new object();

            /// <summary>
            /// Animationクラスの新しいインスタンスを初期化します。
            /// </summary>
            public Animation(NotifyIcon icon)
            {
                this.icon = icon;
                // Cancelling on disposal stops the background loop from writing to the icon after
                // it has been disposed.
                this.icon.Disposed += new EventHandler(Icon_Disposed);
            }

            /// <summary>
            /// 排他制御付きでキャンセル有無を取得、設定します。
            /// </summary>
            private bool IsCanceled
            {
                // The flag is written from the caller's thread and read from the background loop,
                // so both sides go through the lock.
                get
                {
                    lock (this.lockObject)
                    {
                        return this.isCanceled;
                    }
                }
                set
                {
                    lock (this.lockObject)
                    {
                        this.isCanceled = value;
                    }
                }
            }

            /// <summary>
            /// 排他制御付きで前回非同期処理の戻り値を取得、設定します。
            /// </summary>
            private IAsyncResult PreAsyncResult
            {
                get
                {
                    lock (this.lockObject)
                    {
                        return this.preAsyncResult;
                    }
                }
                set
                {
                    lock (this.lockObject)
                    {
                        this.preAsyncResult = value;
                    }
                }
            }

            /// <summary>
            /// アイコンアニメーションをキャンセルします。
            /// </summary>
            public void Cancel()
            {
                this.IsCanceled = true;
            }

            /// <summary>
            /// アイコンアニメーションを再生します。
            /// </summary>
            /// <param name="animIcons">アイコン配列</param>
            /// <param name="fixIcon">固定表示アイコン</param>
            /// <param name="duration">表示期間</param>
            /// <param name="interval">アニメーション間隔</param>
            public void Execute(Icon[] animIcons, Icon fixIcon, TimeSpan duration, TimeSpan interval)
            {
                // Read once into a local so the null check and the wait use the same handle.
                IAsyncResult preAsyncResult = this.PreAsyncResult;
                if (preAsyncResult != null && !preAsyncResult.IsCompleted)
                {
                    // 再生中の場合は中断
                    this.Cancel();
                    // This blocks the caller until the previous run ends, which can take up to one
                    // interval because the loop sleeps before it checks the flag again.
                    preAsyncResult.AsyncWaitHandle.WaitOne();
                }

                // Must be reset after the wait; otherwise the new run would see the earlier cancel
                // and stop at once.
                this.IsCanceled = false;
                Action<Icon[], Icon, TimeSpan, TimeSpan> playIconAnimation = new Action<Icon[], Icon, TimeSpan, TimeSpan>(this.PlayIconAnimation);
                // BeginInvoke runs the loop on a thread-pool thread. The delegate is passed as the
                // state object so the callback can call EndInvoke on it.
                this.PreAsyncResult = playIconAnimation.BeginInvoke(animIcons, fixIcon, duration, interval, new AsyncCallback(this.PlayIconAnimation_Callback), playIconAnimation);
            }

            /// <summary>
            /// アイコンアニメーションを再生する処理をコールバックします。
            /// </summary>
            /// <param name="animIcons">アイコン配列</param>
            /// <param name="fixIcon">固定表示アイコン</param>
            /// <param name="duration">表示期間</param>
            /// <param name="interval">アニメーション間隔</param>
            private void PlayIconAnimation(Icon[] animIcons, Icon fixIcon, TimeSpan duration, TimeSpan interval)
            {
                System.Diagnostics.Stopwatch stopwatch = new System.Diagnostics.Stopwatch();
                stopwatch.Start();
                int count = 0;

                // The loop runs until the duration has elapsed. With 30 s and 500 ms, the frames
                // go 0, 1, 0, 1 and so on, because count wraps to 0 once it reaches the array
                // length.
                while (duration > stopwatch.Elapsed)
                {
                    // The wrap is checked before indexing. With an empty array, animIcons[0]
                    // throws, that run ends, and the callback's catch discards the exception.
                    count = (count >= animIcons.Length) ? 0 : count;

                    if (this.IsCanceled)
                    {
                        stopwatch.Stop();
                        // A cancelled run returns without writing fixIcon, so whatever icon the
                        // cancelling code set stays in place.
                        return;
                    }

                    this.icon.Icon = animIcons[count];
                    Thread.Sleep(interval);
                    count++;
                }

                stopwatch.Stop();
                // After a full run the static icon remains until the notify state is set back to
                // None.
                this.icon.Icon = fixIcon;
            }

            /// <summary>
            /// BeginInvokeメソッドのコールバック処理のグルー・コードを呼び出します。
            /// </summary>
            /// <param name="result">BeginInvokeメソッドが返すIAsyncResultインターフェイス</param>
            private void PlayIconAnimation_Callback(IAsyncResult result)
            {
                // AsyncState holds the delegate that Execute passed to BeginInvoke.
                Action<Icon[], Icon, TimeSpan, TimeSpan> action = result.AsyncState as Action<Icon[], Icon, TimeSpan, TimeSpan>;
                if (action != null)
                {
                    try
                    {
                        // EndInvoke completes the asynchronous call and rethrows any exception
                        // from the loop; the empty catch keeps such exceptions from escaping on
                        // the pool thread.
                        action.EndInvoke(result);
                    }
                    catch
                    {
                    }
                }
            }

            /// <summary>
            /// NotifyIconを破棄したときの処理を行います。
            /// </summary>
            /// <param name="sender">イベント発行元</param>
            /// <param name="e">イベント引数</param>
            private void Icon_Disposed(object sender, EventArgs e)
            {
                // This only sets the flag, so a running loop ends on its next check rather than at
                // once.
                this.Cancel();
            }
        }
    }
}
