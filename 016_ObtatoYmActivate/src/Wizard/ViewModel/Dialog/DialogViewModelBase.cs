using Obtato.YmActivate.Mvvm;
using Obtato.YmActivate.Wizard.ExtensionMethods;
using System;

namespace Obtato.YmActivate.Wizard.ViewModel.Dialog
{
	/// <summary>
	/// ダイアログで表示するViewModelは、このクラスを継承する
	/// </summary>
	public abstract class DialogViewModelBase : ViewModelBase
	{
		#region プロパティ
		/// <summary>
		/// Dialogs start closable; derived classes switch this off in OnSetup.
		/// </summary>
		bool _isClosable = true;

		RelayCommand _closeCommand;
		/// <summary>
		/// ダイアログを閉じるコマンド
		/// </summary>
		public RelayCommand CloseCommand
		{
			get
			{
				// Raises RequestClose with empty arguments, so handlers can tell a plain close
				// from a Redirect, which passes DialogRequestCloseEventArgs.
				return this._closeCommand ?? (this._closeCommand = new RelayCommand(() => this.OnRequestClose()));
			}
		}

		/// <summary>
		/// ダイアログが閉じる要求を通知するイベント。
		/// </summary>
		public event EventHandler RequestClose;
		void OnRequestClose()
		{
			var handler = this.RequestClose;
			if (handler != null)
			{
				handler(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// ダイアログが閉じることができるか
		/// </summary>
		public bool IsClosable
		{
			get
			{
				return this._isClosable;
			}
			set
			{
				if (_isClosable != value)
				{
					this._isClosable = value;
					this.OnPropertyChanged(() => this.IsClosable);
				}
			}
		}

		/// <summary>
		/// Filled by Setup from the process type's display text.
		/// </summary>
		string _activationLabel = default(string);
		/// <summary>
		/// 画面タイトルに表示するラベル
		/// </summary>
		public string ActivationLabel
		{
			get
			{
				return this._activationLabel;
			}
			set
			{
				if (this._activationLabel != value)
				{
					this._activationLabel = value;
					this.OnPropertyChanged(() => this.ActivationLabel);
				}
			}
		}

		bool _isActivation = default(bool);
		/// <summary>
		/// 有効化、解除する状態なのかどうか
		/// </summary>
		public bool IsActivation
		{
			get
			{
				return this._isActivation;
			}
			set
			{
				if (this._isActivation != value)
				{
					this._isActivation = value;
					this.OnPropertyChanged(() => this.IsActivation);
				}
			}
		}

		/// <summary>
		/// 起動モード
		/// </summary>
		protected LaunchMode LaunchMode { get; private set; }

		/// <summary>
		/// 呼び出し元の端状態
		/// </summary>
		protected ProcessType ProcessType { get; private set; }

		/// <summary>
		/// 製品名
		/// </summary>
		protected string ProductName { get; private set; }
		#endregion

		/// <summary>
		/// ページ情報を設定します
		/// </summary>
		public void Setup(LaunchMode mode, ProcessType type, string productName)
		{
			// Setup must be called before a derived dialog is used. It stores the launch details
			// and derives the title label and activation flag from the process type, then calls
			// OnSetup last, so overrides can already read LaunchMode, ProcessType and ProductName.
			this.LaunchMode = mode;
			this.ProcessType = type;
			this.ProductName = productName;
			this.ActivationLabel = type.ToDisplayString();
			this.IsActivation = type.IsActivation();
			this.OnSetup();
		}

		/// <summary>
		/// 継承先でセットアップ処理を行います
		/// </summary>
		protected virtual void OnSetup()
		{
		}

		/// <summary>
		/// 渡されたViewModelで画面を遷移します。
		/// </summary>
		/// <param name="next">次ページのViewModel</param>
		protected void Redirect(ContentPageViewModelBase next)
		{
			// A null next page does nothing, so the dialog stays open rather than closing without
			// a destination.
			if (next == null)
			{
				return;
			}

			var handler = this.RequestClose;
			if (handler != null)
			{
				// Same event as a plain close, but the arguments carry the page to show after the
				// dialog closes.
				handler(this, new DialogRequestCloseEventArgs(next));
			}
		}
	}

	/// <summary>
	/// ダイアログ終了通知イベントの引数オブジェクト
	/// </summary>
	public class DialogRequestCloseEventArgs : EventArgs
	{
		/// <summary>
		/// 初期化します
		/// </summary>
		public DialogRequestCloseEventArgs() : this(null) { }

		/// <summary>
		/// 初期化します。
		/// </summary>
		/// <param name="next">遷移先ContentPageViewModelBase</param>
		public DialogRequestCloseEventArgs(ContentPageViewModelBase next)
		{
			// The parameterless constructor passes null here, giving a close request that has no
			// next page.
			this.NextPage = next;
		}

		/// <summary>
		/// 遷移先の内容ページ
		/// </summary>
		public ContentPageViewModelBase NextPage { get; set; }
	}
}
