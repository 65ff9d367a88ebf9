/*
 * Listens for a named event in the session's Local namespace. Each time another process sets it,
 * the listener reads a tab choice that the process wrote to an XML file in the user's temp folder.
 * The choice is applied on the WPF dispatcher thread: a product tab runs OpenProductCommand for a
 * listed product, and the data and cloud tabs run OpenDataCommand. The commands arrive through the
 * setters after construction, but listening starts in the constructor. A signal that arrives
 * before then has its file consumed with no command run.
 */
using System;
using System.Linq;
using System.Management;
using System.Threading;
using Obtato.MessageCenter.Client.Log;
using Obtato.CommonApp.CCProxy.Communication.Properties;
using Obtato.CommonApp.CCProxy.Communication.DataDef;
using System.Runtime.Serialization;
using System.IO;
using System.Security.AccessControl;
using Obtato.MessageCenter.Client.ViewModel;
using Obtato.MessageCenter.Client.Model.Launcher;
using System.Windows.Input;
using System.ComponentModel;

namespace Obtato.MessageCenter.Client
{
    internal class TabSelectReciever
    {
        #region メンバー
        /// <summary>
        /// Stays null if the event could be neither opened nor created, and then the listener is
        /// never started.
        /// </summary>
        private WaitHandle waitHandle;
        #endregion

        #region コンストラクタ
        public TabSelectReciever(ProductTabData data)
        {
            this.Data = data;
            // The event has to be opened or created before the listener can wait on it.
            this.InitializeEvent();

            if (this.waitHandle != null)
            {
                this.EventWaitStart();
            }
        }
        #endregion

        #region 公開関数
        public void SetOpenProductCommand(DelegateCommand<object> c)
        {
            this.OpenProductCommand = c;
        }
        public void SetOpenDataCommand(DelegateCommand<object> c)
        {
            this.OpenDataCommand = c;
        }
        public void SetObtatoDriveCommand(DelegateCommand c)
        {
            this.ObtatoDriveCommand = c;
        }
        #endregion

        #region プロパティ
        public ProductTabData Data { get; private set; }
        public ICommand OpenProductCommand { get; private set; }
        public ICommand OpenDataCommand { get; private set; } 
        public ICommand ObtatoDriveCommand { get; set; }
        #endregion

        #region プライベート関数
        private void InitializeEvent()
        {
            // Any failure in either branch is swallowed, which leaves waitHandle null.
            try
            {
                try
                {
                    // Reuses an event that another process already created, asking only for the
                    // right to wait on it.
                    this.waitHandle = EventWaitHandle.OpenExisting(SignalEventName, EventWaitHandleRights.Synchronize);
                }
                catch
                {
                    // ターミナル サーバー環境以外でも Local イベントを作る
                    var rule = new EventWaitHandleAccessRule(
                        new System.Security.Principal.SecurityIdentifier(System.Security.Principal.WellKnownSidType.WorldSid, null),
                        EventWaitHandleRights.Modify | EventWaitHandleRights.Synchronize, AccessControlType.Allow);
                    // When the event does not exist yet, it is created with a rule that grants the
                    // world SID Modify and Synchronize rights. This lets other processes in the
                    // session open the event and set it.
                    var sec = new EventWaitHandleSecurity();
                    sec.AddAccessRule(rule);
                    bool isNew;
                    // AutoReset releases one wait for each Set, so each signal leads to exactly
                    // one ExecuteEvent.
                    this.waitHandle = new EventWaitHandle(false, EventResetMode.AutoReset, SignalEventName, out isNew, sec);
                }
            }
            catch
            { }
        }

        private void EventWaitStart()
        {
            var worker = new BackgroundWorker();
            worker.DoWork += (s, e) =>
            {
                // WaitOne with no timeout returns only true, so this loop runs until waiting
                // throws.
                while (this.waitHandle.WaitOne())
                {
                    Action temp = this.ExecuteEvent;
                    // ExecuteEvent is queued on the WPF application's dispatcher so that the
                    // commands run on the UI thread, while this worker only waits.
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(temp, null);
                }
            };
            worker.RunWorkerCompleted += (s, e) =>
            {
                var bg = s as BackgroundWorker;
                if (bg != null)
                {
                    // Disposes the worker once its loop has ended.
                    bg.Dispose();
                }
            };
            worker.RunWorkerAsync();
        }

        private void ExecuteEvent()
        {
            try
            {
                // A failure to read or parse the file propagates here and is logged as 61409/2000
                // by the catch below.
                var info = GetTabSelection();
                if (info == null)
                {
                    return;
                }

                // タブ選択
                if (info.ProductID != null && info.TabID == TabTypeEnums.MyProduct)
                {
                    // 製品選択
                    var l = this.Data.Items.FirstOrDefault(i => i.Code / 10 == info.ProductID / 10);
                    // Items are matched on every digit but the last, so a signalled 3171 matches a
                    // listed 3170. The command then receives the signalled ProductID, not the
                    // listed Code.
                    if (l != null && this.OpenProductCommand != null)
                    {
                        // 製品起動
                        this.OpenProductCommand.Execute(info.ProductID);
                    }
                }
                else
                {
                    // Also reached for MyProduct with no ProductID, which matches no entry in the
                    // lookup and so does nothing.
                    ExecuteNonProductCommand(info.TabID);
                }
            }
            catch
            {
                Logger.Instance.Error(new MaintenanceCode(61409, 2000), Obtato.MessageCenter.Client.Properties.Resources.L61409_2000);
            }
        }

        private void ExecuteNonProductCommand(TabTypeEnums tabType)
        {
            // Data and Cloud both map to OpenDataCommand, and Online maps to no command. Any tab
            // not in this list yields null, so nothing runs.
            var target = new[] { new {tab=TabTypeEnums.Data, command=this.OpenDataCommand }
                                                , new {tab=TabTypeEnums.Cloud,command=this.OpenDataCommand }
                                                , new {tab=TabTypeEnums.Online, command=(ICommand)null } }
                            .SingleOrDefault(i => i.tab == tabType);

            // CanExecute(null) must return true before the command is executed.
            if (target != null && target.command != null && target.command.CanExecute(null))
            {
                target.command.Execute(null);
            }
        }

        private OutPorcessTabSelector GetTabSelection()
        {
            string path = this.GetRealtionFilePath();
            OutPorcessTabSelector info;
            try
            {
                // FileShare.ReadWrite lets the file be opened while the writing process still
                // holds it open.
                using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    var serializer = new DataContractSerializer(typeof(OutPorcessTabSelector));
                    info = serializer.ReadObject(stream) as OutPorcessTabSelector;
                }
                Logger.Instance.Info(new MaintenanceCode(61409, 0), string.Format(Obtato.MessageCenter.Client.Properties.Resources.L61409_0, info.ProductID));
                return info;
            }
            catch
            {
                throw;
            }
            finally
            {
                // The file is deleted whether the read succeeded or failed, so each file is
                // handled only once.
                File.Delete(path);
            }
        }

        private string GetRealtionFilePath()
        {
            return Path.Combine(GetTempDir(), FileName);
        }


        private string GetTempDir()
        {
            string path = string.Empty;
            try
            {
                // Reads the TEMP value from the user's environment settings, not from this
                // process's own environment. Path.GetTempPath is used only when this read throws.
                path = Environment.GetEnvironmentVariable("TEMP", EnvironmentVariableTarget.User);
            }
            catch 
            {
                //環境変数の取得で失敗したらデフォルトを返して上書き
                path = Path.GetTempPath();
            }
            return path;
        }
        #endregion

        #region 定数
        /// <summary>
        /// A writing process must use this same file name and event name for its signal to reach
        /// this listener.
        /// </summary>
        internal static readonly string FileName = "Obtato.MessageCenter.TabSelect.xml";
        internal static readonly string SignalEventName = @"Local\Obtato.MessageCenter.TabSelect"; 
        #endregion
    }
}
