/*
 * Backs the screen that lists update modules not yet installed, lets the user tick which ones to
 * apply, and then starts the update. The container holds the module list and calls back into
 * Validate whenever a tick is about to change. SelectModule and UnselectModule then decide whether
 * each change is allowed, and they may tick or untick other modules as a side effect. Segment.M
 * modules cannot be installed together with the others, and IsMoreThanRequired modules are forced
 * on whenever the non-M kind is in play. StartUpdate applies these rules again to the final
 * selection and checks the registration number and batch context. It then either aborts by
 * throwing UnexecutableException or hides the window and raises StartUpdateRequested with a
 * snapshot of the ticked modules.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.ComponentModel;
using System.Collections.ObjectModel;
using Obtato.YmUpdate.Mvvm;
using Obtato.YmUpdate.Model;
using Obtato.YmWorkflow.UpdateFireworks;
using Obtato.IxroTo.Def;
using Obtato.YmWorkflow;
using Obtato.IxroTo.BizLogic.Registration;
using Obtato.IxroTo.BizLogic.OnlineUpdate;

namespace Obtato.YmUpdate
{
    /// <summary>
    /// アップデートモジュール一覧画面VM
    /// </summary>
    public class UpdateModuleViewModel : INotifyPropertyChanged
    {
        public UpdateModuleViewModel(FireworkContext context)
        {
            // Context is assigned before the container is built because Validate and most members
            // read Context.UserSegment, so any callback from the container during construction or
            // InitializeSelection needs it in place.
            this.Context = context;
            // The lambda adapts the container's (new value, context) callback to Validate, and the
            // Boolean returned goes straight back to the container.
            this.Container = new UpdateModuleContainer(context.ToUpdateModuleCollection(), context.Product, (nv, c) => this.Validate(nv, c));
            this.Container.InitializeSelection(context.UserSegment);
            // Raised after the selection is initialized so bindings re-read Information, whose
            // text depends on whether any uninstalled module exists.
            this.OnPropertyChanged("Information");
        }

        #region プロパティ

        public UpdateModuleContainer Container { get; set; }

        /// <summary>
        /// Validate passes this window to SelectModule and UnselectModule as the owner of their
        /// dialogs, so it should be set once the window exists.
        /// </summary>
        public Window Owner { get; set; }

        public string Title { get { return Properties.Resources.AppCaption; } }

        public string Version
        {
            get
            {
                var v = this.Context.OnlineVersion;
                return string.Format("Ver {0}.{1}.{2}", v.Major, v.Minor, v.Build);
            }
        }

        public string Information
        {
            get
            {
                // The text switches on the uninstalled count, so PropertyChanged for Information
                // must be raised whenever that count may change, as the constructor and
                // CommitHiddenModuleList do.
                if (this.UninstalledModules.Count > 0)
                {
                    return "サンプルから新しい更新プログラムを入手できます";
                }
                else
                {
                    return "必須の更新プログラムは すべてインストールされています";
                }
            }
        }

        /// <summary>
        /// 一般ユーザーまたはPAPユーザーであるかどうか。
        /// </summary>
        public Boolean IsIppanOrPapSegment
        {
            get { return this.Context.UserSegment.Group == UserSegmentGroup.Ippan || this.Context.UserSegment.Group == UserSegmentGroup.Pap; }
        }

        /// <summary>
        /// Uninstalled module collection.
        /// </summary>
        public ObservableCollection<UpdateModuleInfo> UninstalledModules { get { return Container.Uninstalled; } }

        public string FaqUrl { get { return "http://www.vendor.example/ou/faq/"; } }

        public string SegmentUrl
        {
            get
            {
                // Pap users get their own page; every other group, Ippan included, gets the second
                // one.
                if (this.Context.UserSegment.Group == UserSegmentGroup.Pap)
                {
                    return "http://www.vendor.example/ou/pap/";
                }
                else
                {
                    return "http://www.vendor.example/ou/yss/";
                }
            }
        }

        /// <summary>
        /// Starts false, so CancelUpdate stays silent until ResetCancelFlag runs; StartUpdate
        /// clears it again before handing off.
        /// </summary>
        protected Boolean IsShowCancelMessage { get; set; }

        /// <summary>
        /// Gets or sets ソフトウェアコンテキスト・オブジェクト。
        /// </summary>
        protected FireworkContext Context { get; set; }

        #endregion

        #region ファンクション

        public void ResetCancelFlag()
        {
            this.IsShowCancelMessage = true;
        }

        /// <summary>
        /// Cancels the update process.
        /// </summary>
        public void CancelUpdate()
        {
            // The notice appears only when the flag is set and modules remain uninstalled, the
            // button result is not used, and shutdown happens in every case.
            if (this.IsShowCancelMessage && this.UninstalledModules.Count > 0)
            {
                var result = MessageBox.Show(Properties.Resources.M312, this.Title, MessageBoxButton.OK, MessageBoxImage.Information);
            }
            Application.Current.Shutdown();
        }

        public void CommitHiddenModuleList()
        {
            // Saves the hidden flags, then refreshes the container and re-raises Information,
            // because the uninstalled count it depends on may differ after the refresh.
            this.Container.SaveHiddenState();
            this.Container.Refresh();
            this.OnPropertyChanged("Information");
        }

        private Boolean Validate(Boolean newValue, Object context)
        {
            // context is the module whose tick is changing and newValue its requested state; the
            // returned Boolean accepts (true) or refuses (false) the change.
            var um = context as UpdateModuleInfo;

            if (newValue == true)
            {
                return this.SelectModule(this.Owner, um);
            }
            else
            {
                return this.UnselectModule(this.Owner, um);
            }

        }
        /// <summary>
        /// Select a module.
        /// </summary>
        /// <param name="owner">A message owner window.</param>
        /// <param name="module">The module.</param>
        public Boolean SelectModule(Window owner, UpdateModuleInfo module)
        {

            // セグメントが不正ならダメ
            if (!module.IsInstallableSegment(this.Context.UserSegment))
            {
                // Ippan and Pap users get the segment dialog, which receives this view model as
                // its DataContext; all other groups get a plain warning, and either way the tick
                // is refused.
                if (this.Context.UserSegment.Group == UserSegmentGroup.Ippan || this.Context.UserSegment.Group == UserSegmentGroup.Pap)
                {
                    new SegmentMessageWindow() { Owner = owner, DataContext = this }.ShowDialog();
                }
                else
                {
                    MessageBox.Show(owner,
                         "［必要契約ランク］欄にマークが付いた項目は、［必要契約ランク］に表示されたご契約をしていただいているお客様限定でアップデートできます。",
                         this.Title, MessageBoxButton.OK, MessageBoxImage.Warning);
                }
                return false;
            }

            // バージョンアップ製品をチェックしようとした時に既存製品にチェックがある場合
            if (this.UninstalledModules.Any(m => m.Segment == Segment.M))
            {
                if (this.UninstalledModules.Any(m => m.Segment != Segment.M))
                {

                    // 同時にチェックすることはできません
                    // バージョンアップ製品以外のチェックを外す
                    if (module.Segment == Segment.M)
                    {
                        // Unticks every other selected module, other Segment.M ones included, so
                        // the chosen module ends up the only one selected; the notice is shown
                        // only if something was actually unticked.
                        var uncommonResult = false;
                        foreach (var uncommon in this.UninstalledModules.Where(m => m != module && m.IsSelected))
                        {
                            uncommonResult = true;
                            uncommon.IsSelected = false;
                        }

                        if (uncommonResult)
                        {
                            var uncommonMessage = new StringBuilder();
                            uncommonMessage.AppendLine("バージョンアップ製品と既存製品のアップデートモジュールを同時に導入することはできません。");
                            uncommonMessage.AppendLine("");
                            uncommonMessage.Append("※既存製品のアップデートモジュールのチェックを全て外し、バージョンアップ製品のチェックを入れます。");

                            MessageBox.Show(
                                owner,
                                uncommonMessage.ToString(),
                                this.Title,
                                MessageBoxButton.OK, MessageBoxImage.Information);
                        }
                    }
                    else
                    {
                        var uncommonResult = false;

                        // Ticking a non-M module first unticks every selected Segment.M module.
                        foreach (var uCommon in this.UninstalledModules.Where(m => m.Segment == Segment.M && m.IsSelected))
                        {
                            uncommonResult = true;
                            uCommon.IsSelected = false;
                        }

                        // バージョンアップ製品以外のモジュールがチェックされた場合は、バージョンアップ製品のチェックは
                        // 外されているため、既存製品の必須レベルをチェックする
                        // この際の必須レベルのチェックは、
                        // バージョンアップ製品と自社認証・サブスクリプションのチェックが両立できないために行う
                        // 契約ランクのチェックは行わない
                        foreach (var updateModule in this.UninstalledModules.Where(m => m.Segment != Segment.M && m.IsMoreThanRequired && m.IsInstallableSegment(this.Context.UserSegment)))
                        {
                            // The module being ticked is skipped because its own tick is the
                            // pending change that the true result approves.
                            if (updateModule != module)
                            {
                                updateModule.IsSelected = true;

                            }
                        }

                        // Example: with M module A ticked, required non-M B and optional non-M C,
                        // ticking C unticks A, ticks B, shows this notice and returns true so C is
                        // ticked too; required modules are ticked even when no M module was
                        // unticked, but then no notice appears.
                        if (uncommonResult)
                        {

                            var uncommonMessage = new StringBuilder();
                            uncommonMessage.AppendLine("バージョンアップ製品と既存製品のアップデートモジュールを同時に導入することはできません。");
                            uncommonMessage.AppendLine("");
                            uncommonMessage.AppendLine("※バージョンアップ製品のチェックを外し、既存製品のアップデートモジュールにチェックを入れます。必須レベルのモジュールには自動的にチェックが入ります。");

                            MessageBox.Show(
                                owner,
                                uncommonMessage.ToString(),
                                this.Title,
                                MessageBoxButton.OK, MessageBoxImage.Information);
                        }

                    }
                }
            }

            return true;
        }


        /// <summary>
        /// Unselect a module.
        /// </summary>
        /// <param name="owner">A message owner window.</param>
        /// <param name="module">The module.</param>
        public Boolean UnselectModule(Window owner, UpdateModuleInfo module)
        {

            // Outcomes: in a mixed list, unticking an M module is allowed and switches to the
            // non-M kind, while a required non-M module is refused; in a list of one kind, any
            // required module is refused.
            if (this.UninstalledModules.Any(m => m.Segment == Segment.M))
            {

                if (this.UninstalledModules.Any(m => m.Segment != Segment.M))
                {

                    if (module.Segment == Segment.M)
                    {
                        // Switching away from the M kind ticks every installable required non-M
                        // module; the notice here is shown on every such untick.
                        foreach (var updateModule in this.UninstalledModules.Where(m => m.Segment != Segment.M && m.IsMoreThanRequired && m.IsInstallableSegment(this.Context.UserSegment)))
                        {
                            updateModule.IsSelected = true;
                        }

                        var uncommonMessage = new StringBuilder();
                        uncommonMessage.AppendLine("バージョンアップ製品と既存製品のアップデートモジュールを同時に導入することはできません。");
                        uncommonMessage.AppendLine("");
                        uncommonMessage.AppendLine("※バージョンアップ製品のチェックを外し、既存製品のアップデートモジュールにチェックを入れます。必須レベルのモジュールには自動的にチェックが入ります。");

                        MessageBox.Show(
                            owner,
                            uncommonMessage.ToString(),
                            this.Title,
                            MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                    else
                    {
                        // An optional non-M module may be unticked, but a required one must stay
                        // on while the non-M kind is chosen.
                        if (module.IsMoreThanRequired)
                        {
                            MessageBox.Show(owner,
                                            "必須レベルのモジュールの選択を外すことはできません。",
                                            this.Title, MessageBoxButton.OK, MessageBoxImage.Warning);
                            return false;
                        }
                    }                
                }
                else
                {
                    // Every listed module is of Segment.M here, and a required one still cannot be
                    // unticked.
                    if (module.IsMoreThanRequired)
                    {
                        MessageBox.Show(owner,
                                        "必須レベルのモジュールの選択を外すことはできません。",
                                        this.Title, MessageBoxButton.OK, MessageBoxImage.Warning);
                        return false;
                    }
                }
            }
            else
            {
                // No Segment.M module is listed, so the only rule is that required modules stay
                // ticked.
                if (module.IsMoreThanRequired)
                {
                    MessageBox.Show(owner,
                                    "必須レベルのモジュールの選択を外すことはできません。",
                                    this.Title, 
                                    MessageBoxButton.OK, MessageBoxImage.Warning);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Start an update.
        /// </summary>
        /// <param name="owner">A message owner window.</param>
        public void StartUpdate(Window owner)
        {

            // Each abort below shows a message and throws UnexecutableException so the caller
            // knows the update did not start; having nothing installable for this user segment
            // ends it at once.
            if (this.UninstalledModules.Count(m => m.IsInstallableSegment(Context.UserSegment)) == 0)
            {
                MessageBox.Show(owner, "製品に導入できるアップデートモジュールがありません。", this.Title, MessageBoxButton.OK, MessageBoxImage.Information);
                throw new UnexecutableException();
            }

            // The selection is normalized again: if any M module is ticked, everything else is
            // unticked, leaving only ticked M modules; otherwise installable required non-M
            // modules are forced on. For example, ticked M module A plus ticked non-M C leaves
            // only A.
            if (this.UninstalledModules.Any(m => m.Segment == Segment.M && m.IsSelected))
            {
                foreach (var um in this.UninstalledModules.Where(m => m.Segment != Segment.M || m.IsSelected == false))
                {
                    um.IsSelected = false;
                }
            }
            else
            {
                foreach (var item in this.UninstalledModules.Where(m => m.Segment != Segment.M && m.IsInstallableSegment(this.Context.UserSegment) && m.IsMoreThanRequired))
                {
                    item.IsSelected = true;
                }
            }
            
            // 契約ランクに合わないモジュールはチェックを外す
            foreach (var item in this.UninstalledModules.Where(m => !m.IsInstallableSegment(this.Context.UserSegment)))
            {
                // Runs last so that neither branch above leaves an out-of-rank module ticked, for
                // example a ticked M module the user segment cannot install.
                item.IsSelected = false;
            }

            // If normalization leaves nothing ticked, for example when only an out-of-rank M
            // module was chosen, the user must tick something first.
            if (this.UninstalledModules.Count(m => m.IsSelected) == 0)
            {
                MessageBox.Show(owner, "アップデートするモジュールにチェックを入れてください。", this.Title, MessageBoxButton.OK, MessageBoxImage.Warning);
                throw new UnexecutableException();
            }


            // 製品登録番号の正当性確認
            try
            {
                // Each failure of the check maps to its own message; the two registration-number
                // failures pass true as a second argument to UnexecutableException, while the
                // connection failures do not. The general Exception handler comes last, so it only
                // takes failures the earlier handlers did not match.
                FireworkContextExtendedService.CheckObtatoRegNo(Context);
            }
            catch (InvalidCharException ex)
            {
                var er = new StringBuilder();
                er.AppendLine("現在認証しているサンプル製品登録番号に異常が認められたため、オンラインアップデートを中止しました。");
                er.Append("製品のライセンス認証解除を行ってから、次回製品起動時に表示される［サンプル製品登録番号］画面で、サンプル製品登録番号を入力してライセンス認証をやり直してください。");
                MessageBox.Show(owner, er.ToString(), this.Title,
                                MessageBoxButton.OK, MessageBoxImage.Warning);
                throw new UnexecutableException(ex, true);
            }
            catch (SVResInvalidInstNumException ex)
            {
                var er = YmWorkflow.Properties.Resources.MSG_INVALID_REGISTRATION_NUMBER;
                MessageBox.Show(owner, er, this.Title,
                                MessageBoxButton.OK, MessageBoxImage.Error);
                throw new UnexecutableException(ex, true);
            }

            // TimeoutException
            catch (TimeoutException ex)
            {
                var err = new StringBuilder();
                err.AppendLine("オンラインアップデートを実行できません。");
                err.AppendLine();
                err.AppendLine("サーバーへの接続中、設定されたタイムアウト時間を超過したため、処理を中止しました。");
                err.AppendLine();
                err.AppendLine("次の操作を試してください。");
                err.AppendLine("・インターネットへの接続を確認してください。");
                err.AppendLine("・しばらく時間をおいてからオンラインアップデートを行ってください。");
                err.Append("・オプションメニューの各種設定画面より、タイムアウト時間の設定を長くしてください。");

                MessageBox.Show(owner, err.ToString(), this.Title,
                                MessageBoxButton.OK, MessageBoxImage.Error);
                throw new UnexecutableException(ex);
            }

            // オンライン更新が動作不能（サーバにつながらない。。。）
            catch (Exception ex)
            {
                var err = new StringBuilder();
                err.AppendLine("オンラインアップデートを実行できません。");
                err.AppendLine();
                err.AppendLine("サーバーへ接続できませんでした。");
                err.AppendLine();
                err.AppendLine("次の操作を試してください。");
                err.AppendLine("・インターネットへの接続を確認してください。");
                err.Append("・しばらく時間をおいてからオンラインアップデートを行ってください。");

                MessageBox.Show(owner, err.ToString(), this.Title,
                                MessageBoxButton.OK, MessageBoxImage.Error);
                throw new UnexecutableException(ex);
            }

            // 何事もなかったので……とりあえずアップデート開始を通知(ウィンドウ呼び出し側で処理を実行）
            UpdateBatchContext context;
            try
            {
                // Only UpdateWorkingException is turned into message M311 and an abort; any other
                // exception from Create propagates to the caller unchanged.
                context = UpdateBatchContext.Create(this.Context);
            }
            catch (UpdateWorkingException ex)
            {
                MessageBox.Show(owner, Properties.Resources.M311, this.Title,
                                MessageBoxButton.OK, MessageBoxImage.Warning);
                throw new UnexecutableException(ex);
            }

            try
            {
                // Any exception from creating, calling or disposing the cancel client is
                // swallowed, so this step never stops the update.
                using (var wc = new WorkerCancelClient())
                {
                    wc.Cancel();
                }
            }
            catch
            {
            }



            Messenger.Default.Send(this, new HideWindowMessage());

            // Only modules that are both visible and ticked go into the batch, so ticked modules
            // that are hidden are left out. Copying into a new List runs the query now, so later
            // tick changes do not alter context.UpdateModules.
            var checkedModules = from m in UninstalledModules where m.IsVisible && m.IsSelected select m;
            context.UpdateModules = new List<UpdateModuleInfo>(checkedModules);



            // Cleared before the event so that a CancelUpdate during or after the update shuts
            // down without the cancel notice.
            this.IsShowCancelMessage = false;

            // Handlers run synchronously on the calling thread before StartUpdate returns.
            OnStartUpdateRequested(context);
        }
        #endregion        

        #region イベント

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// ウィンドウの準備が整ったらOKです。この後、UIスレッドを止めると大変なことになります。
        /// </summary>
        public event EventHandler<UpdateBatchContext> StartUpdateRequested;

        /// <summary>
        /// Raises the PropertyChanged event
        /// </summary>
        /// <param name="propertyName">The name of the changed property.</param>
        protected virtual void OnPropertyChanged(String propertyName)
        {
            // With no subscribers the event is simply not raised.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        protected virtual void OnStartUpdateRequested(UpdateBatchContext e)
        {
            if (this.StartUpdateRequested != null)
            {
                this.StartUpdateRequested(this, e);
            }
        }
        #endregion
    }
}
