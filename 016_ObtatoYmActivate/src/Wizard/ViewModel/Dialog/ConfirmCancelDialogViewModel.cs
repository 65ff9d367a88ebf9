/*
 * Drives the dialog that asks whether to abort the activation. Setup locks the dialog against
 * plain closing, copies launch and product details into bindable properties and builds the abort
 * command. Running that command records the cancellation, runs the caller's callback and then
 * closes the dialog with the cancellation page as the next page.
 */
using Obtato.YmActivate.Mvvm;
using Obtato.IxroTo.Laou.OpeLog.LicenseAuth;
using System;

namespace Obtato.YmActivate.Wizard.ViewModel.Dialog
{
	/// <summary>
	/// 中断確認ダイアログ
	/// </summary>
	public class ConfirmCancelDialogViewModel : DialogViewModelBase
	{
		/// <summary>
		/// 初期化します
		/// </summary>
		public ConfirmCancelDialogViewModel()
		{
			if (IsInDesignMode)
			{
				return;
			}
		}

		/// <summary>
		/// プロダクト情報のセットアップ処理を行います。
		/// </summary>
		protected override void OnSetup()
		{
			base.OnSetup();

			// The dialog can only be left through its commands, not by an ordinary close.
			this.IsClosable = false;

			// LaunchMode is only known once Setup has run, which is why this is done here and not
			// in the constructor.
			this.IsStandalone = (this.LaunchMode == LaunchMode.Standalone);
			// Copies the base class's protected product name into this class's public,
			// change-notifying property of the same name so the view can bind to it.
			this.ProductName = base.ProductName;

			this.InitializeCommands();
		}

		/// <summary>
		/// 認証処理を中止します
		/// </summary>
		public System.Action CallbackExecutedAbortCommand = () => { };

		void InitializeCommands()
		{
			// The command exists only after Setup; before that the property is null.
			this.ExecuteAbortCommand = new RelayCommand(() =>
			{
				//中止する時のロールバック処理はUIProcessにお任せ

				Logger.Instance.CancelActivation();
				// Runs after the cancellation is logged and before the redirect. It starts as an
				// empty delegate, so it can be called without a null check unless a caller assigns
				// null.
				this.CallbackExecutedAbortCommand();

				this.Redirect(new ActivationCancelViewModel());
			});
		}

		/// <summary>
		/// 中止を実行するコマンド
		/// </summary>
		public RelayCommand ExecuteAbortCommand { get; private set; }

		string _productName = default(string);
		/// <summary>
		/// 製品名
		/// </summary>
		public string ProductName
		{
			get
			{
				return this._productName;
			}
			set
			{
				if (this._productName != value)
				{
					this._productName = value;
					this.OnPropertyChanged(() => this.ProductName);
				}
			}
		}

		int _trialRemain = default(int);
		/// <summary>
		/// 残試用日数（試用期間中として中止する場合に未設定以外が設定されます。）
		/// </summary>
		public int TrialRemain
		{
			get
			{
				return this._trialRemain;
			}
			set
			{
				if (this._trialRemain != value)
				{
					this._trialRemain = value;
					// Any positive value means a trial is in progress: 3 gives true, while 0 or a
					// negative value gives false. Both properties are then announced.
					this.IsInTrial = (this._trialRemain > 0);

					this.OnPropertyChanged(() => this.TrialRemain);
					this.OnPropertyChanged(() => this.IsInTrial);
				}
			}
		}

		/// <summary>
		/// 試用期間中か（残試用日数プロパティに未設定以外が設定されている場合のみ取得できます）
		/// </summary>
		public bool IsInTrial { get; private set; }

		/// <summary>
		/// スタンドアロンか
		/// </summary>
		public bool IsStandalone { get; private set; }

		bool _isDeactivating = default(bool);
		/// <summary>
		/// ライセンス解除中か。
		/// </summary>
		public bool IsDeactivating
		{
			get
			{
				return this._isDeactivating;
			}
			set
			{
				if (this._isDeactivating != value)
				{
					this._isDeactivating = value;
					this.OnPropertyChanged(() => this.IsDeactivating);
				}
			}
		}
	}
}
