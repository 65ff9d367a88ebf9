/*
 * Base class for wizard pages hosted by a main window view model. Assigning Owner immediately runs
 * OnSetup, which reads the owner's shared context to set IsEnabled, IsStandalone, IsActivation and
 * ActivationLabel. Derived pages override OnSetup, call the base first, and then rely on those
 * flags to choose log codes, commands and messages. Pages move through the wizard by handing a new
 * page or dialog view model to the owner. They build their button commands through NewCommand,
 * which adds optional Info logging and turns access-denied and Win32 access-violation exceptions
 * into error message boxes.
 */
using System;
using System.Linq.Expressions;
using Obtato.YmActivate.Mvvm;
using Obtato.YmActivate.Wizard.Utility;
using Obtato.YmActivate.Wizard.View.Dialog;
using Obtato.YmActivate.Wizard.ViewModel.Dialog;
using Obtato.YmActivate.Wizard.ExtensionMethods;
using Obtato.IxroTo.BizLogic.Activation;
using Obtato.IxroTo.Log;
using Obtato.IxroTo.Properties;
using Obtato.IxroTo.Win32;
using Obtato.YmUtil;
using Obtato.YmUtil.Toolkit;

namespace Obtato.YmActivate.Wizard.ViewModel
{
    /// <summary>
    /// メインのビューに表示されるページ用のビューモデルの基底クラスです。
    /// </summary>
    public abstract class ContentPageViewModelBase : ViewModelBase, ICleanupable
    {
        #region フィールド

        /// <summary>
        /// ロガー
        /// </summary>
        protected static YmUtil.Logger logger = new YmUtil.Logger();

        /// <summary>
        /// このページを表示しているオーナーのビューモデル。
        /// </summary>
        private IMainWindowViewModel _owner;

        /// <summary>
        /// 処理種別の表示ラベル。
        /// </summary>
        private string _activationLabel;

        /// <summary>
        /// 認証処理かどうか
        /// </summary>
        private bool _isActivation;

        /// <summary>
        /// 一発稼働用かどうか
        /// </summary>
        private bool _isStandalone;

        /// <summary>
        /// 利用可否
        /// </summary>
        private bool _isEnabled;

        #endregion

        #region プロパティ

        /// <summary>
        /// このページを表示しているオーナーのビューモデルを取得・設定します。設定時にセットアップ処理を行います。
        /// </summary>
        public IMainWindowViewModel Owner
        {
            // Only this class and derived pages can read the owner; outside code can only assign
            // it.
            protected get
            {
                return this._owner;
            }
            set
            {
                // The new value is stored before setup runs, because setup and every derived
                // override read it back through Owner.
                this._owner = value;
                // Setup runs on every assignment, even of the same owner, and it dereferences
                // Owner.Context, so Owner must be non-null. Derived overrides build their commands
                // here, so a page's commands stay null until this point.
                this.OnSetup();
            }
        }

        /// <summary>
        /// コンテキストの処理種別より取得した表示ラベル。
        /// </summary>
        public string ActivationLabel
        {
            get
            {
                return this._activationLabel;
            }
            set
            {
                // The label is set during base setup from Context.Type's display text.
                // Notification fires only when the text actually changes.
                if (this._activationLabel != value)
                {
                    this._activationLabel = value;
                    this.OnPropertyChanged(() => this.ActivationLabel);
                }
            }
        }

        /// <summary>
        /// 認証処理かどうか
        /// </summary>
        public bool IsActivation
        {
            get
            {
                return this._isActivation;
            }
            set
            {
                // Set from Context.Type during base setup, so it is meaningful only after Owner
                // has been assigned. Derived pages and ShowConfirmCancelDialog branch on it.
                if (this._isActivation != value)
                {
                    this._isActivation = value;
                    this.OnPropertyChanged(() => this.IsActivation);
                }
            }
        }

        /// <summary>
        /// 一発稼働用かどうか
        /// </summary>
        public bool IsStandalone
        {
            get
            {
                return this._isStandalone;
            }
            set
            {
                // Set from Context.Mode during base setup. When true, ShowConfirmCancelDialog
                // keeps the plain cancel callback and skips the trial and close logic.
                if (this._isStandalone != value)
                {
                    this._isStandalone = value;
                    this.OnPropertyChanged(() => this.IsStandalone);
                }
            }
        }

        /// <summary>
        /// 利用可否
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                return this._isEnabled;
            }
            set
            {
                // Base setup sets this to true on each Owner assignment; nothing in this class
                // sets it to false.
                if (this._isEnabled != value)
                {
                    this._isEnabled = value;
                    this.OnPropertyChanged(() => this.IsEnabled);
                }
            }
        }

        #endregion

        #region メソッド

        /// <summary>
        /// 終了処理を行います。
        /// </summary>
        public virtual void Cleanup()
        {
            // メッセージバーをクリアします。
            this.Owner.ClearMessageBar();
        }

        /// <summary>
        /// シーケンスのセットアップ処理を行います。
        /// シーケンスから派生するクラスで、必要ならば処理を記述してください。
        /// </summary>
        protected virtual void OnSetup()
        {
            // 各コントロールの設定を行います。
            this.IsEnabled = true;

            // コンテキストより取得した処理が単体用かどうか設定します。
            this.IsStandalone = this.Owner.Context.Mode.IsStandalone();

            // コンテキストより取得した処理が認証かどうか設定します。
            this.IsActivation = this.Owner.Context.Type.IsActivation();

            // 処理種別の表示ラベルをコンテキストより取得して設定します。
            this.ActivationLabel = this.Owner.Context.Type.ToDisplayString();
        }

        /// <summary>
        /// 指定したページにナビゲートします。
        /// </summary>
        /// <param name="target">ナビゲート先のページ</param>
        protected void Navigate(ContentPageViewModelBase target)
        {
            // Navigation consists only of replacing the owner's current page. This method neither
            // sets the target's Owner nor calls Cleanup on the current page.
            this.Owner.CurrentPageViewModel = target;
        }
        /// <summary>
        /// 指定したページをダイアログに表示します。
        /// </summary>
        /// <param name="target">ダイアログに表示するページ</param>
        protected void ShowDialog(DialogViewModelBase target)
        {
            // The dialog is displayed by placing it in the owner's dialog slot. This method does
            // not wait for the dialog or read a result from it.
            this.Owner.DialogViewModel = target;
        }

        /// <summary>
        /// キャンセル確認ダイアログを表示します。
        /// </summary>
        /// <exception cref="AccessDeniedException">アクセス拒否例外</exception>
        /// <exception cref="AccessViolationException">アクセス違反例外</exception>
        protected void ShowConfirmCancelDialog()
        {
            // The abort callback starts as a plain context cancel. The branches below may replace
            // it with a cancel followed by closing the window.
            ConfirmCancelDialogViewModel confirm = new ConfirmCancelDialogViewModel();
            Action preAction = () =>
            {
                this.Owner.Context.Cancel();
            };

            // In standalone mode none of the branches run, so the dialog gets the plain cancel
            // callback and its IsDeactivating and TrialRemain are left as the dialog view model
            // initialises them.
            if (!this.IsStandalone)
            {
                // NOTE:一発稼働用の場合には
                // ・ビューで直接AbortCommandを呼び出す。
                // ・CallbackExecutedAbortCommandプロパティにデリゲートを設定しない。
                if (this.IsActivation)
                {
                    // 認証時
                    // 解除中判定
                    bool isDeactivating
                         = (this.Owner.Context.Status == ActivationStatus.Deactivating);

                    // Deactivating is derived from the context status, not from the process type,
                    // so it can be true while IsActivation is true.
                    confirm.IsDeactivating = isDeactivating;

                    // Trial information is fetched even while deactivating, although its remainder
                    // is then not shown.
                    TrialTermInfo trialTermInfo
                         = this.Owner.Context.CurrentProduct.GetTrialTermInfo();

                    // Example: not deactivating with Remain 5 gives TrialRemain 5; deactivating
                    // with Remain 5 gives 0.
                    confirm.TrialRemain = (isDeactivating == true) ? 0 : trialTermInfo.Remain;

                    // Closing the window is chosen when trial days remain or a deactivation is in
                    // progress. With Remain 0 or below and no deactivation, the callback stays the
                    // plain cancel and the window stays open.
                    if ((trialTermInfo.Remain > 0) || isDeactivating)
                    {
                        // The lambda reads Owner when it runs, not when it is created, so it uses
                        // whatever owner is set at that time.
                        preAction = () =>
                        {
                            // ViewReadyトリガにて
                            // 最初のページ(シーケンス)に戻るのが正しいが、
                            // タイミングによっては行われないので(トリガは後から追加されたものなので)、
                            // ここでも移す(ViewReadyが行われなかったら再度処理が走ることはない)。
                            this.Owner.Context.Cancel();
                            // Cancel runs before CloseWindow, so the context is cancelled before
                            // the window goes away.
                            this.Owner.CloseWindow();
                        };
                    }
                }
                else
                {
                    // 認証時以外
                    preAction = () =>
                    {
                        // ViewReadyトリガにて
                        // 最初のページ(シーケンス)に戻るのが正しいが、
                        // タイミングによっては行われないので(トリガは後から追加されたものなので)、
                        // ここでも移す(ViewReadyが行われなかったら再度処理が走ることはない)。
                            this.Owner.Context.Cancel();
                            // For every non-activation process type the callback cancels and
                            // closes, with no trial check.
                            this.Owner.CloseWindow();
                        };
                }
            }
            // The chosen callback is only stored on the dialog view model; nothing here runs it,
            // so the cancel happens only when the dialog invokes it.
            confirm.CallbackExecutedAbortCommand = preAction;

            // The dialog is shown only after its flags and callback are set, so it never appears
            // half-configured.
            this.ShowDialog(confirm);
        }

        /// <summary>
        /// RelayCommand の新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="action">RelayCommand オブジェクトのサイクルに依存しない場合の action</param>        
        /// <returns>Execute メソットだけ実装!CanExecute は何も実装しない</returns>
        protected RelayCommand NewCommand(Action action)
        {
            // No maintenance code is passed, so no Info log is written, but the action still gets
            // the exception-to-dialog handling.
            return new RelayCommand(this.OverlapAction(action, null, null));
        }
        /// <summary>
        /// RelayCommand の新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="action">RelayCommand オブジェクトのサイクルに依存しない場合の action</param>
        /// <param name="code">メンテナンスコード</param>
        /// <param name="msg">説明メッセージ</param>
        /// <returns>Execute メソットだけ実装!CanExecute は何も実装しない</returns>
        protected RelayCommand NewCommand(Action action, MaintenanceCode code, string msg)
        {
            // The code and message are logged each time the command executes, before the action
            // runs, so the log entry appears even if the action then fails.
            return new RelayCommand(this.OverlapAction(action, code, msg));
        }

        /// <summary>
        /// action に対して、必要な操作を重ね合わせて、返却します。
        /// ・例1:是正コードをログ出力する前処理。
        /// </summary>
        /// <param name="action">対象の action 。</param>        
        /// <param name="code">メンテナンスコード。省略可。</param>        
        /// <param name="msg">ログに出力する説明メッセージ。省略可。</param>        
        /// <returns>重ね合わせた後の action。</returns>
        private Action OverlapAction(Action action, MaintenanceCode code, string msg)
        {
            // The returned delegate closes over action, code and msg, so each command keeps its
            // own values.
            return new Action(() =>
            {
                try
                {
                    // A null code skips logging entirely; msg is then ignored even if one was
                    // passed.
                    if (code != null)
                    {
                        // Infoログを出力します。
                        ContentPageViewModelBase.logger.Info(code, msg);
                    }

                    // 対象の処理を実施する。
                    action();
                }
                catch (AccessDeniedException)
                {
                    // ---------------------------
                    // アクセス拒否
                    // ---------------------------
                    // アクセス拒否メッセージをエラーダイアログ表示します。
                    // アクセス拒否(是正コード:24)
                    var path = FilePath.GetObtatoSupportDirectory();

                    // The error dialog replaces the exception, so the command returns normally and
                    // work the action did before throwing stays as it was. The next catch names
                    // the Win32 namespace's AccessViolationException explicitly because
                    // System.AccessViolationException is also in scope through the System import.
                    // Any other exception type is not caught and propagates.
                    DialogService.ShowErrorMessageBox(
                        String.Format(IxroTo.Properties.Resources.M022, path, Properties.Resources.Info_CCInfo));
                }
                catch (IxroTo.Win32.AccessViolationException)
                {
                    // ---------------------------
                    // アクセス違反
                    // ---------------------------
                    // アクセス違反メッセージをエラーダイアログ表示します。
                    // アクセス違反(是正コード:1)
                    DialogService.ShowErrorMessageBox(
                        String.Format(IxroTo.Properties.Resources.M023, Properties.Resources.Info_CCInfo));
                }
            });
        }


        /// <summary>
        /// RelayCommand の新しいインスタンスを初期化します。
        /// </summary>
        /// <typeparam name="T">コマンド引数の型</typeparam>
        /// <param name="action">RelayCommand オブジェクトのサイクルに依存しない場合の action</param>             
        /// <returns>Execute メソットだけ実装!CanExecute は何も実装しない</returns>            
        protected RelayCommand<T> NewCommand<T>(Action<T> action)
        {
            // Generic form of the unlogged command: the command parameter reaches the action
            // unchanged, with the same error handling.
            return new RelayCommand<T>(OverlapAction<T>(action, null, null));
        }
        /// <summary>
        /// RelayCommand の新しいインスタンスを初期化します。
        /// </summary>
        /// <typeparam name="T">コマンド引数の型</typeparam>
        /// <param name="action">RelayCommand オブジェクトのサイクルに依存しない場合の action</param> 
        /// <param name="code">メンテナンスコード</param>
        /// <param name="msg">説明メッセージ</param>
        /// <returns>Execute メソットだけ実装!CanExecute は何も実装しない</returns>        
        protected RelayCommand<T> NewCommand<T>(Action<T> action, MaintenanceCode code, string msg)
        {
            // Generic form of the logged command; the code and message are written before each
            // execution.
            return new RelayCommand<T>(OverlapAction<T>(action, code, msg));
        }

        /// <summary>
        /// action に対して、必要な操作を重ね合わせて、返却します。
        /// ・例1:是正コードをログ出力する前処理。
        /// </summary>
        /// <typeparam name="T">コマンド引数の型</typeparam>
        /// <param name="action">対象の action 。</param>        
        /// <param name="code">メンテナンスコード。省略可。</param>        
        /// <param name="msg">ログに出力する説明メッセージ。省略可。</param>        
        /// <returns>重ね合わせた後の action。</returns>
        private static Action<T> OverlapAction<T>(Action<T> action, MaintenanceCode code, string msg)
        {
            // Static counterpart of the non-generic wrapper; it reaches the shared static logger
            // directly, and the parameter p is passed through to action unchanged.
            return new Action<T>((T p) =>
            {
                try
                {
                    // As in the non-generic wrapper, a null code means no log line and msg is
                    // ignored.
                    if (code != null)
                    {
                        // Infoログを出力します。
                        logger.Info(code, msg);
                    }

                    // 対象の処理を実施する。
                    action(p);
                }
                catch (AccessDeniedException)
                {
                    // ---------------------------
                    // アクセス拒否
                    // ---------------------------
                    // アクセス拒否メッセージをエラーダイアログ表示します。
                    // アクセス拒否(是正コード:24)
                    var path = FilePath.GetObtatoSupportDirectory();

                    // Same handling as the non-generic wrapper: the support directory path and
                    // contact text go into the message, and the exception does not propagate.
                    DialogService.ShowErrorMessageBox(
                        String.Format(IxroTo.Properties.Resources.M022, path, Properties.Resources.Info_CCInfo));
                }
                catch (IxroTo.Win32.AccessViolationException)
                {
                    // ---------------------------
                    // アクセス違反
                    // ---------------------------
                    // アクセス違反メッセージをエラーダイアログ表示します。
                    // アクセス違反(是正コード:1)
                    DialogService.ShowErrorMessageBox(
                        String.Format(IxroTo.Properties.Resources.M023, Properties.Resources.Info_CCInfo));
                }
            });
        }


        #endregion
    }
}
