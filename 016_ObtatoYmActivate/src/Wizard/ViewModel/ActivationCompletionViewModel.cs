/*
 * Backs a wizard page that shows the product name, a completion notice in the message bar, and
 * buttons to return to product selection or close. Assigning Owner runs OnSetup. That method lets
 * the base class set IsActivation from the context, logs the page start, fills ProductName, builds
 * the back command and picks the message. When the context's process type is Activation,
 * AutoActivation or ChangingActivation, it also reports the completed activation and its method to
 * the license usage logger. Other process types skip that report.
 */
using System;
using Obtato.YmActivate.Mvvm;
using Obtato.YmActivate.Wizard.Utility;
using Obtato.IxroTo.Log;
using Obtato.IxroTo.Properties;
using Obtato.IxroTo.Win32;
using Obtato.YmUtil.Toolkit;

namespace Obtato.YmActivate.Wizard.ViewModel
{
    /// <summary>
    /// 認証完了画面のViewModelです。
    /// </summary>
    public class ActivationCompletionViewModel : ContentPageViewModelBase
    {
        #region フィールド

        /// <summary>
        /// Created in InitializeCommands during setup, so it stays null until Owner has been
        /// assigned.
        /// </summary>
        private RelayCommand _backToStartCommand;

        private String _productName;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// ActivationCompletionViewModelクラスのインスタンスを初期化します。
        /// </summary>
        public ActivationCompletionViewModel()
        {
            if (IsInDesignMode)
            {
            }
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// 認証完了画面のセットアップ処理を実行します。
        /// </summary>
        protected override void OnSetup()
        {
            //------------------------------------------------------
            // 親のメソッドを呼出し
            // 基底クラスのメソッドを呼び出します。
            //------------------------------------------------------
            base.OnSetup();

            //------------------------------------------------------
            // ロギング
            // ロギングします。
            // NOTE:IsActivation プロパティは対象プロダクトにかかわらず現在の状態によって定まります。
            //------------------------------------------------------
            if (this.IsActivation)
            {
                // base.OnSetup must run first because it fills IsActivation. The two codes differ
                // only in their second value, so the log separates activation from deactivation
                // completions.
                logger.Info(new MaintenanceCode(13100, 10), "画面を初期化します。");
            }
            else
            {
                logger.Info(new MaintenanceCode(13100, 16), "画面を初期化します。");
            }


            //------------------------------------------------------
            // 初期化処理
            // 各コントロールの設定を行います。
            //------------------------------------------------------          
            // ビューの表示項目を初期化します。
            this.ProductName = this.Owner.Context.ProductName;

            // コマンドを初期化します。
            this.InitializeCommands();


            //------------------------------------------------------
            // メッセージ発行
            // ユーザーへ通知を行います。
            //------------------------------------------------------
            if (this.IsActivation == true)
            {
                //---------------------------
                // 認証・再認証時
                // 認証完了メッセージを表示します。
                this.Owner.SetMessageBar(MessageType.Information, Properties.Resources.M101);
            }
            else
            {
                //---------------------------
                // 認証解除時
                // 認証解除完了メッセージを表示します。
                this.Owner.SetMessageBar(MessageType.Information, Properties.Resources.M103);
            }


            //------------------------------------------------------
            // 使用状況の収集(認証成功時)
            //------------------------------------------------------
            // 認証成功かどうか
            if ((this.Owner.Context.Type == ProcessType.Activation)
                || (this.Owner.Context.Type == ProcessType.AutoActivation)
                || (this.Owner.Context.Type == ProcessType.ChangingActivation))
            {
                // 前回認証方法
                switch (this.Owner.Context.LastActivationMethod)
                {
                    // This switch is reached only for the three activation process types. Each
                    // case maps the context's LastActivationMethod to the usage logger's method
                    // value, so offline completions are reported as Method.None.
                    case ActivationMethod.None:     // オフライン認証
                        Obtato.IxroTo.Laou.OpeLog.LicenseAuth.Logger.Instance.CompleteActivation(
                            Obtato.IxroTo.Laou.OpeLog.LicenseAuth.Method.None);
                        break;
                    // Online shares its branch with default. Any method value other than None,
                    // Online or Telephone is therefore reported as Method.Online.
                    case ActivationMethod.Online:   // インターネット認証
                    default:
                        Obtato.IxroTo.Laou.OpeLog.LicenseAuth.Logger.Instance.CompleteActivation(
                            Obtato.IxroTo.Laou.OpeLog.LicenseAuth.Method.Online);
                        break;
                    // This case sits after default, which C# allows because case order does not
                    // affect which label matches.
                    case ActivationMethod.Telephone:// 自動電話認証
                        Obtato.IxroTo.Laou.OpeLog.LicenseAuth.Logger.Instance.CompleteActivation(
                            Obtato.IxroTo.Laou.OpeLog.LicenseAuth.Method.Telephone);
                        break;
                }
            }
        }


        /// <summary>
        /// コマンドを初期化します。
        /// </summary>
        private void InitializeCommands()
        {
            // 最初のページに戻るボタンのコマンドを初期化します。
            // NOTE:IsActivation プロパティは対象プロダクトにかかわらず現在の状態によって定まります。
            if (this.IsActivation == true)
            {
                // Both branches wrap BackToStart, which sets Context.Type to None and then
                // navigates to a new product selection page. Only the maintenance code in the Info
                // log differs.
                this._backToStartCommand = this.NewCommand(
                    () => this.BackToStart(),
                    new MaintenanceCode(13001, 1),
                    "(ユーザー操作)最初の画面に戻るが押下されました。");
            }
            else
            {
                this._backToStartCommand = this.NewCommand(
                    () => this.BackToStart(),
                    new MaintenanceCode(13001, 2),
                    "(ユーザー操作)最初の画面に戻るが押下されました。");
            }
        }

        /// <summary>
        /// Closeコマンド
        /// </summary>
        public RelayCommand CloseCommand
        {
            // Delegates to the owner's command, so reading it before Owner is set throws a
            // NullReferenceException.
            get { return this.Owner.CloseCommand; }
        }

        /// <summary>
        /// 最初のページへ戻るコマンド
        /// </summary>
        public RelayCommand BackToStartCommand
        {
            // Null until setup has run InitializeCommands.
            get { return this._backToStartCommand; }
        }

        /// <summary>
        /// 最初の画面に戻ります。
        /// </summary>
        /// <exception cref="AccessDeniedException">アクセス拒否例外</exception>
        /// <exception cref="AccessViolationException">アクセス違反例外</exception>
        private void BackToStart()
        {
            // 処理種別をクリアします。
            this.Owner.Context.Type = ProcessType.None;

            // 製品選択ページへ画面遷移します。
            this.Navigate(new SelectProductViewModel());
        }

        /// <summary>
        /// 製品名を取得・設定します。
        /// </summary>
        public String ProductName
        {
            get
            {
                return this._productName;
            }
            set
            {
                // String != compares contents, so assigning an equal product name again raises no
                // change notification.
                if (this._productName != value)
                {
                    this._productName = value;
                    this.OnPropertyChanged(() => this.ProductName);
                }
            }
        }

        #endregion
    }
}
