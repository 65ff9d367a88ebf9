/*
 * Backs a wizard page that shows the product name, a notice in the message bar, and buttons to
 * return to product selection, buy the product or close. Assigning Owner runs OnSetup. That method
 * lets the base class set IsActivation from the owner's context, then logs, copies the product
 * name, derives IsDeauthing from the context status, builds the commands and picks the message.
 * The back command resets the context's process type and navigates to a new product selection
 * page. The buy command opens a store address taken from resources.
 */
using System;
using Obtato.YmActivate.Mvvm;
using Obtato.YmActivate.Properties;
using Obtato.YmActivate.Wizard.Utility;
using Obtato.IxroTo.Log;
using Obtato.IxroTo.Properties;
using Obtato.IxroTo.Win32;
using Obtato.YmUtil.Toolkit;

namespace Obtato.YmActivate.Wizard.ViewModel
{
    /// <summary>
    /// 認証キャンセル画面のViewModelです。
    /// </summary>
    public class ActivationCancelViewModel : ContentPageViewModelBase
    {
        #region フィールド

        /// <summary>
        /// Built in InitializeCommands during setup, so it stays null until Owner has been
        /// assigned.
        /// </summary>
        private RelayCommand _backToStartCommand;

        private RelayCommand _buyProductCommand;

        private String _productName;

        /// <summary>
        /// True only when the context status was Deactivating at the time setup ran.
        /// </summary>
        private bool _isDeauthing;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// ActivationCancelViewModelクラスのインスタンスを初期化します。
        /// </summary>
        public ActivationCancelViewModel()
        {
            if (IsInDesignMode)
            {
            }
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// 認証キャンセル画面のセットアップ処理を実行します。
        /// </summary>
        protected override void OnSetup()
        {
            // 基底クラスのメソッドを呼び出します。
            base.OnSetup();

            // ロギングします。
            // NOTE:IsActivation プロパティは対象プロダクトにかかわらず現在の状態によって定まります。
            if (this.IsActivation)
            {
                // IsActivation is already filled because base.OnSetup ran first. The two log calls
                // differ only in the maintenance code's second value, so the log shows which kind
                // of flow reached this page.
                logger.Info(new MaintenanceCode(13100, 18), "画面を初期化します。");
            }
            else
            {
                logger.Info(new MaintenanceCode(13100, 20), "画面を初期化します。");
            }

            // ビューの表示項目を初期化します。
            this.ProductName = this.Owner.Context.ProductName;
            // The status is read from the context once per setup. A later status change is not
            // reflected until Owner is assigned again.
            this.IsDeauthing = (this.Owner.Context.Status == ActivationStatus.Deactivating);

            // コマンドを初期化します。
            this.InitializeCommands();

            // IsDeauthing matters only when IsActivation is false. Traced: an activation flow
            // gives the M102 information message whatever the status; a non-activation flow with
            // status Deactivating gives the M110 warning; any other case gives M104.
            if (this.IsActivation == true)
            {
                // 認証キャンセルメッセージを表示します。
                this.Owner.SetMessageBar(MessageType.Information, Properties.Resources.M102);
            }
            else if (this.IsDeauthing == false)
            {
                // 認証解除キャンセルメッセージを表示します。
                this.Owner.SetMessageBar(MessageType.Information, Properties.Resources.M104);
            }
            else
            {
                // 認証解除中の警告メッセージを表示します。
                this.Owner.SetMessageBar(MessageType.Warning, Properties.Resources.M110);
            }
        }

        /// <summary>
        /// コマンドを初期化します。
        /// </summary>
        private void InitializeCommands()
        {
            // 弥生製品を購入するボタン
            this._buyProductCommand = this.NewCommand(() => this.ShowObtatoStore());

            // 最初のページに戻るボタンのコマンドを初期化します。
            // NOTE:IsActivation プロパティは対象プロダクトにかかわらず現在の状態によって定まります。
            if (this.IsActivation == true)
            {
                // Both branches wrap the same BackToStart action and differ only in the logged
                // maintenance code. BackToStart sets Context.Type to None before navigating, so
                // the context no longer carries this process type once the product selection page
                // is shown.
                this._backToStartCommand = this.NewCommand(
                    () => this.BackToStart(),
                    new MaintenanceCode(13001, 3),
                    "(ユーザー操作)最初の画面に戻るが押下されました。");
            }
            else
            {
                this._backToStartCommand = this.NewCommand(
                    () => this.BackToStart(),
                    new MaintenanceCode(13001, 4),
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
        /// 弥生製品を購入するコマンド
        /// </summary>
        public RelayCommand BuyProductCommand
        {
            get { return this._buyProductCommand; }
        }

        /// <summary>
        /// 弥生ストアを開きます。
        /// </summary>
        private void ShowObtatoStore()
        {
            // Opens the store address kept in application resources. The buy command built around
            // this has no maintenance code, so pressing it writes no Info log.
            Browser.Open(Obtato.YmActivate.Properties.Resources.Url_ObtatoStore);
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
                // Change notification is raised only on a real change. String != compares
                // contents, so assigning an equal name again raises nothing.
                if (this._productName != value)
                {
                    this._productName = value;
                    this.OnPropertyChanged(() => this.ProductName);
                }
            }
        }

        /// <summary>
        /// 認証解除中かどうか
        /// </summary>
        public bool IsDeauthing
        {
            get
            {
                return this._isDeauthing;
            }
            set
            {
                if (this._isDeauthing != value)
                {
                    this._isDeauthing = value;
                    this.OnPropertyChanged(() => this.IsDeauthing);
                }
            }
        }

        #endregion
    }
}
