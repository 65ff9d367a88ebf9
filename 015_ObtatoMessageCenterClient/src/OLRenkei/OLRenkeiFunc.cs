/*
 * Base class for background operations. A subclass supplies FuncCode and Main, and Execute or
 * WaitExecute runs Main either on a BackgroundWorker or on the calling thread, with start and end
 * log lines around it and an optional progress view toggled through the CtrlProgress delegate. A
 * static IsBusy flag, checked and set under syncRoot, is shared by every instance of every
 * subclass. It keeps runs from overlapping unless ShowProgressStatus is Dependent. Progress
 * display and Update event delivery are marshalled synchronously to the dispatcher captured at
 * construction, and BgUpdateEventArgs carries one list or record to Update subscribers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Threading;
using DialogResult = System.Windows.Forms.DialogResult;
using Obtato.MessageCenter.Client.OLRenkei.Model;
using Obtato.Drive.OLRenkei.Interface;

namespace Obtato.MessageCenter.Client.OLRenkei
{
    /// <summary>
    /// オンライン連携処理の基底クラス
    /// </summary>
    public abstract class OLRenkeiFunc : IDisposable
    {
        public enum ShowProgress
        {
            /// <summary>
            /// 進捗ウィンドウを表示
            /// </summary>
            Show,
            /// <summary>
            /// 進捗ウィンドウを表示しない
            /// </summary>
            Nothing,
            /// <summary>
            /// With this status Execute neither sets nor clears IsBusy, so other runs may start
            /// alongside it. Only Show makes Execute open the progress view; Show is also the
            /// default, being the enum's zero value.
            /// </summary>
            Dependent
        }
        /// <summary>
        /// Replaced by each Execute or WaitExecute call, so Cancel and Dispose act only on the most
        /// recently started worker.
        /// </summary>
        protected BackgroundWorker bw = null;
        protected Model.ConfigFileInfo fi;
        /// <summary>
        /// 親スレッドのディスパッチャ
        /// </summary>
        protected System.Windows.Threading.Dispatcher dispatcher;


        public delegate void EventHandler(BgUpdateEventArgs e);
        /// <summary>
        /// Keeps the handler given to the constructor so that Dispose can unsubscribe exactly that
        /// handler from Update.
        /// </summary>
        protected EventHandler<BgUpdateEventArgs> update;

        /// <summary>
        /// 機能コード
        /// </summary>
        protected abstract int FuncCode { get; }
        protected abstract void Main();

        /// <summary>
        /// Static, so one run of any subclass blocks Execute on all others. It is set inside the
        /// syncRoot lock but cleared outside it.
        /// </summary>
        public static bool IsBusy
        {
            get;
            protected set;
        }

        public OLRenkeiFunc.ShowProgress ShowProgressStatus { get; protected set; }

        public BackgroundWorker Woker
        {
            get { return bw; }
        }

        public List<ObtatoDriveDataModel> DataList { get; protected set; }
        public ObtatoDriveDataViewModel YDDVM { get; protected set; }
        /// <summary>
        /// 進捗画面制御デリゲート
        /// </summary>
        public DelegateCtrlProgress CtrlProgress { get; protected set; }
        public virtual event EventHandler<BgUpdateEventArgs> Update;
        ///<summary>
        ///実行待機用変数
        ///</summary>
        private static bool WaitMode = false;
        private static readonly object syncRoot = new object();
        /// <summary>
        /// 機能一覧画面メインスレッドで非同期処理する場合、trueを設定すること
        /// </summary>
        protected bool isBackGround = true;
        /// <summary>
        /// Captures the constructing thread's dispatcher, so InvokeAction and OnUpdate later run
        /// their delegates on that thread.
        /// </summary>
        public OLRenkeiFunc(ObtatoDriveDataViewModel yddvm = null, bool isBackGround = true, EventHandler<BgUpdateEventArgs> update = null, DelegateCtrlProgress ctrlProgress = null)
        {
            CtrlProgress = ctrlProgress;
            dispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
            DataList = new List<ObtatoDriveDataModel>();
            if (update != null)
            {
                Update += update;
                this.update = update;
            }
            this.isBackGround = isBackGround;
            YDDVM = yddvm;
        }
        /// <summary>
        /// 機能一覧画面メインスレッドで非同期処理する場合、trueを設定すること
        /// </summary>
        public OLRenkeiFunc(ObtatoDriveDataViewModel yddvm = null, bool isBackGround = true, EventHandler<BgUpdateEventArgs> update = null, DelegateCtrlProgress ctrlProgress = null, Dispatcher dispa = null)
        {
            CtrlProgress = ctrlProgress;
            // A null dispatcher falls back to the current thread's dispatcher, matching the other
            // constructor.
            if (dispa == null)
            {
                dispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
            }
            else
            {
                dispatcher = dispa;
            }

            DataList = new List<ObtatoDriveDataModel>();
            if (update != null)
            {
                Update += update;
                this.update = update;
            }
            this.isBackGround = isBackGround;
            YDDVM = yddvm;
        }

        /// <summary>
        /// The finalizer reuses Dispose, so the worker is cancelled even if Dispose was never
        /// called explicitly.
        /// </summary>
        ~OLRenkeiFunc()
        {
            Dispose();
        }
        /// <summary>
        /// 進捗ウィンドウ生成
        /// </summary>
        protected virtual System.Windows.Window CreateView()
        {
            return new BackgroundWaitWindow();
        }
        /// <summary>
        /// 進捗ウィンドウ生成
        /// </summary>
        protected virtual void CreateProgressView()
        {
            // A null CtrlProgress means no progress display; true opens it and CloseProgressView
            // passes false to close it.
            if (CtrlProgress != null)
            {
                CtrlProgress(true);
            }
        }
        /// <summary>
        /// 進捗ウィンドウ閉じる
        /// </summary>
        protected virtual void CloseProgressView()
        {
            if (CtrlProgress != null)
            {
                CtrlProgress(false);
            }
        }
        /// <summary>
        /// ビジー状態を返す
        /// </summary>
        protected virtual bool IsStartBusy()
        {
            // Virtual so a subclass can widen the busy test; both callers invoke it while holding
            // syncRoot, which keeps the test and the later IsBusy assignment atomic.
            return IsBusy;
        }

        //ビジー状態で実行すると処理が終わるまで待機するメソッドです。
        public void WaitExecute()
        {
            // Unlike Execute, this path ignores ShowProgressStatus and always opens the progress
            // view. It also never calls Starting, Ending or OnError.
            bw = new BackgroundWorker();
            bw.WorkerSupportsCancellation = true; //キャンセルを可能とする
            bw.DoWork += (a, b) =>
            {
                try
                {
                    //ログ出力
                    StartLog();
                    //他の実行待機中のプロセスがある場合は何もしない
                    lock (syncRoot)
                    {
                        // StartLog has already run at this point, and the outer finally still
                        // writes EndLog, so a skipped call leaves a start and end log pair.
                        if (WaitMode)
                        {
                            Common.OutputLog(FuncCode, 0, "他の実行待機中のプロセスがあるためスキップ");
                            return;
                        }
                        WaitMode = true;
                    }
                    try
                    {
                        //ビジー状態の場合は待機する。
                        while (true)
                        {
                            lock (syncRoot)
                            {
                                // The test and the IsBusy assignment share one lock, so a
                                // concurrent Execute cannot slip in between them.
                                if (!IsStartBusy())
                                {
                                    //ビジーフラグON
                                    IsBusy = true;
                                    break;
                                }
                            }
                            // Polls every 500 ms. A logout ends the wait through the finally
                            // blocks, which reset WaitMode; IsBusy is never set on that path.
                            Thread.Sleep(500);

                            // ログアウトされたら終了
                            if (!Obtato.CommonApp.CCProxy.Communication.Communicate.AppModel.Singleton.IsLoggedIn)
                                return;
                        }
                        try
                        {
                            //進捗ウィンドウ表示
                            InvokeAction(() =>
                            {
                                // Dispatcher.Invoke blocks the worker until the dispatcher thread
                                // has run this, so the view is open before Main starts.
                                CreateProgressView();
                            });
                            //メイン処理
                            Main();
                        }
                        finally
                        {
                            //進捗ウィンドウを閉じる
                            InvokeAction(() =>
                            {
                                CloseProgressView();
                            });

                            //ビジーフラグOFF
                            IsBusy = false;
                        }
                    }
                    finally
                    {
                        // Runs on every exit after WaitMode was claimed, including logout and
                        // exceptions from Main, so later WaitExecute calls are not skipped
                        // forever.
                        WaitMode = false;
                    }
                }
                finally
                {
                    //ログ出力
                    EndLog();
                }
            };
            bw.RunWorkerAsync();
        }
        public void Execute()
        {
            lock (syncRoot)
            {
                //ビジー中は実行しない
                if (IsStartBusy())
                {
                    return;
                }
                //ビジーフラグ
                if (!ShowProgressStatus.Equals(ShowProgress.Dependent))
                {
                    // Set before the worker starts, so a second Execute issued right after this
                    // one already sees the busy state.
                    IsBusy = true;
                }
            }
            //進捗ウィンドウを表示
            if (ShowProgressStatus.Equals(ShowProgress.Show))
            {
                // Runs on the calling thread before Main, unlike WaitExecute, which marshals the
                // call to the dispatcher.
                CreateProgressView();
            }
            //バックグラウンド処理の場合
            if (isBackGround)
            {
                //BackgroundWorker初期化
                bw = new BackgroundWorker();
                // Without this flag, the CancelAsync calls in Cancel and Dispose would throw
                // InvalidOperationException.
                bw.WorkerSupportsCancellation = true; //キャンセルを可能とする
                // Starting runs outside the try, so an exception there skips both log lines. That
                // exception ends up in RunWorkerCompleted's Error.
                bw.DoWork += (a, b) =>
                {
                    //実行開始時処理
                    Starting();
                    try
                    {
                        //ログ出力
                        StartLog();
                        //メイン処理
                        Main();
                    }
                    finally
                    {
                        //ログ出力
                        EndLog();
                    }
                };
                // RunWorkerCompleted is raised through the synchronization context of the thread
                // that called RunWorkerAsync. When Execute is called from the UI thread, Ending
                // therefore runs on the UI thread.
                bw.RunWorkerCompleted += (o, e) =>
                {
                    //終了時処理
                    Ending(e.Cancelled, e);
                    //ビジーフラグOFF
                    if (!ShowProgressStatus.Equals(ShowProgress.Dependent))
                    {
                        IsBusy = false;
                    }
                };
                //BackgroundWorker起動
                bw.RunWorkerAsync();
            }
            //バックグラウンド処理でない場合
            else
            {
                // Synchronous path. An exception from Starting or Main is passed to OnError and
                // not rethrown; EndLog, Ending and the busy reset still run in that order.
                try
                {
                    //実行開始時処理
                    Starting();
                    //ログ出力
                    StartLog();
                    //メイン処理
                    Main();
                }
                catch (Exception)
                {
                    OnError();
                }
                finally
                {
                    //ログ出力
                    EndLog();
                    //終了時処理
                    Ending();
                    //ビジーフラグOFF
                    if (!ShowProgressStatus.Equals(ShowProgress.Dependent))
                    {
                        IsBusy = false;
                    }
                }
            }
        }
        /// <summary>
        /// Only requests cancellation; Main must poll bw.CancellationPending to stop. After
        /// Dispose, bw is null and this does nothing.
        /// </summary>
        public virtual void Cancel()
        {
            if (bw != null)
            {
                bw.CancelAsync();
            }
        }
        protected virtual void OnError()
        {
        }
        protected virtual void OnCancel()
        {
        }
        protected virtual void Starting()
        {
        }
        /// <summary>
        /// The three view-model values are joined in parentheses; with Kind A, FileId 12 and state
        /// 3 the result is (A,12,3). Without a view model it returns an empty string.
        /// </summary>
        protected virtual string CreateStartLogParam()
        {
            if (YDDVM != null)
            {
                return string.Format("({0},{1},{2})", YDDVM.Kind, YDDVM.FileId, YDDVM.ProcessingState);
            }
            else
            {
                return string.Empty;
            }

        }
        protected virtual void StartLog()
        {
            try
            {
                int outputCountType = 0;
                string message = string.Empty;
                string addMessage = string.Empty;
                addMessage = CreateStartLogParam();
                // Function code 300 gets a fixed message without parameters; all other codes get
                // the start text followed by CreateStartLogParam.
                if (FuncCode == 300)
                {
                    message = string.Format("{0}", "監視スレッド開始");
                }
                else
                {
                    message = string.Format("{0}{1}", "開始", addMessage);
                }
                // Any exception from building or writing the log is swallowed, so logging can
                // never stop Main from running.
                Common.OutputLog(FuncCode, outputCountType, message);
            }
            catch
            {
            }
        }
        protected virtual void EndLog()
        {
            try
            {
                int outputCountType = 0;
                string message = string.Empty;
                if (FuncCode == 300)
                {
                    message = string.Format("{0}", "監視スレッド終了");
                }
                else
                {
                    message = string.Format("{0}", "終了");
                }
                Common.OutputLog(FuncCode, outputCountType, message);
            }
            catch
            {
            }
        }
        /// <summary>
        /// Error takes priority over cancellation, so a run that both failed and was cancelled
        /// calls only OnError.
        /// </summary>
        protected virtual void Ending(bool canCancel, RunWorkerCompletedEventArgs e)
        {
            // 進捗ウィンドウを閉じる
            CloseProgressView();
            if (e.Error != null)
            {
                OnError();
            }
            else if (canCancel)
            {
                OnCancel();
            }
        }

        /// <summary>
        /// Used by the synchronous path, which has no completion arguments, so it only closes the
        /// progress view and never calls OnCancel.
        /// </summary>
        protected virtual void Ending()
        {
            // 進捗ウィンドウを閉じる
            CloseProgressView();
        }


        public virtual void Dispose()
        {
            if (bw != null)
            {
                // Cancels and disposes the worker, then nulls it so a repeat Dispose, such as from
                // the finalizer, skips this block.
                bw.CancelAsync();
                bw.Dispose();
                bw = null;
            }
            // Removes only the handler passed to the constructor; handlers added later through
            // Update stay attached.
            if (Update != null)
                Update -= update;
        }
        protected object InvokeAction(Func<bool> action)
        {
            // Synchronous: blocks until the delegate has run on the dispatcher thread, then
            // returns its result boxed as object.
            return dispatcher.Invoke(action);
        }
        protected object InvokeAction(Func<DialogResult> action)
        {
            return dispatcher.Invoke(action);
        }

        protected object InvokeAction(Action action)
        {
            // The delegate returns nothing, so this always returns null.
            return dispatcher.Invoke(action, null);
        }

        /// <summary>
        /// 関数実行
        /// </summary>
        protected T InvokeFunction<T>(Delegate function)
        {
            // Unboxes the dispatcher result. For value types T must match the delegate's return
            // type exactly, and a null result cannot be unboxed to a value type.
            return (T)dispatcher.Invoke(function);
        }

        /// <summary>
        /// Updateイベント呼び出し
        /// </summary>
        protected void OnUpdate(BgUpdateEventArgs e = null)
        {
            // eにnullを設定した場合、デフォルトのイベントを設定する
            if (e != null)
            {
                Action eventAction = () =>
                {
                    // Copying the event to a local prevents a race if a handler is removed between
                    // the null check and the call.
                    var handler = this.Update;
                    if (handler != null)
                        handler(this, e);
                };
                InvokeAction(eventAction);
            }
            else
            {
                Action eventAction = () =>
                {
                    var handler = this.Update;
                    if (handler != null)
                        handler(this, new BgUpdateEventArgs(DataList));
                };
                InvokeAction(eventAction);
            }
        }
    }
    /// <summary>
    /// 更新処理イベントハンドラパラメータ
    /// </summary>
    public class BgUpdateEventArgs : EventArgs
    {
        public IList<ObtatoDriveDataModel> ModelList { get; private set; }
        
        public IList<Obtato.Drive.OLRenkei.Interface.DTO.OLYDData> OlydDataList { get; private set; }

        public Obtato.Drive.OLRenkei.Interface.DTO.OLYDData OlydData { get; private set; }
        public IList<Obtato.Drive.OLRenkei.Interface.DTO.OLYDDataList> OlydLstDataList { get; private set; }
        public RunWorkerCompletedEventArgs EventResult { get; private set; }
        /// <summary>
        /// Each constructor fills only one payload property, so subscribers must check which of
        /// them is non-null.
        /// </summary>
        public BgUpdateEventArgs(RunWorkerCompletedEventArgs e = null)
        {
            ModelList = null;
            OlydDataList = null;
            OlydLstDataList = null;
            EventResult = e;
        }
        /// <summary>
        /// EventResult is optional on every constructor and stays null for progress updates raised
        /// from OnUpdate.
        /// </summary>
        public BgUpdateEventArgs(IList<ObtatoDriveDataModel> datalist, RunWorkerCompletedEventArgs e = null)
        {
            ModelList = datalist;
            EventResult = e;
        }
        public BgUpdateEventArgs(IList<Obtato.Drive.OLRenkei.Interface.DTO.OLYDData> datalist, RunWorkerCompletedEventArgs e = null)
        {
            OlydDataList = datalist;
            EventResult = e;
        }
        public BgUpdateEventArgs(Obtato.Drive.OLRenkei.Interface.DTO.OLYDData data, RunWorkerCompletedEventArgs e = null)
        {
            OlydData = data;
            EventResult = e;
        }
        public BgUpdateEventArgs(IList<Obtato.Drive.OLRenkei.Interface.DTO.OLYDDataList> datalist, RunWorkerCompletedEventArgs e = null)
        {
            OlydLstDataList = datalist;
            EventResult = e;
        }

    }
}
