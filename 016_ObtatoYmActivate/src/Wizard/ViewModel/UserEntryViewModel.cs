/*
 * Backs the user registration guide window. It holds the product passed in, exposes the current
 * online state for binding, and offers two commands. The close command raises RequestClose for the
 * view to handle. The registration command launches a separate registration program found relative
 * to the wizard's folder, passing the product's serial number, and reports any launch failure in
 * an error box.
 */
using Obtato.YmActivate.Mvvm;
using Obtato.YmActivate.Wizard.Utility;
using Obtato.IxroTo.BizLogic.Client;
using Obtato.IxroTo.BizLogic.ProductApp;
using Obtato.IxroTo.Log;
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows;

namespace Obtato.YmActivate.Wizard.ViewModel
{
	/// <summary>
	/// UserEntryViewのViewModel
	/// </summary>
	public class UserEntryViewModel : ViewModelBase
	{
		/// <summary>
		/// Shared by every instance; launch failures are logged through it with code 13501.
		/// </summary>
		protected static Obtato.YmUtil.Logger logger = new Obtato.YmUtil.Logger();

		/// <summary>
		/// ユーザー登録案内画面を初期化します。
		/// </summary>
		public UserEntryViewModel(Obtato.IxroTo.BizLogic.ProductApp.ProductInfo product)
		{
			logger.Info(new MaintenanceCode(13101), "画面を初期化します。");

			this.ProductInfo = product;
			// A null online state from the network settings counts as offline; because the field
			// starts as true, a false result raises a change notification.
			this.IsOnline = ClientInfo.Instance.NetworkSettings.IsOnline.GetValueOrDefault();

			if (IsInDesignMode)
			{
				return;
			}
		}

		#region Command

		Obtato.YmActivate.Mvvm.RelayCommand _closeCommand;
		/// <summary>
		/// Viewを閉じるCommand
		/// </summary>
		public RelayCommand CloseCommand
		{
			get
			{
				// Created on first access and reused afterwards, so bindings always get the same
				// command instance.
				return _closeCommand ?? (_closeCommand = new RelayCommand(() => { OnRequestClose(); }));
			}
		}

		void OnRequestClose()
		{
			// Copied to a local first, so a handler removed on another thread between the check
			// and the call cannot cause a null invocation.
			EventHandler handler = this.RequestClose;
			if (handler != null)
			{
				handler(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Viewを閉じるイベントが発生します。
		/// </summary>
		public event EventHandler RequestClose;

		#endregion

		#region ShowUserEntryCommand

		Obtato.YmActivate.Mvvm.RelayCommand _showUserEntryCommand;
		/// <summary>
		/// ユーザー登録画面を起動するCommand
		/// </summary>
		public RelayCommand ShowUserEntryCommand
		{
			get
			{
				return _showUserEntryCommand ?? (_showUserEntryCommand = new RelayCommand(() => { this.ShowUserEntryPage(); }));
			}
		}

		void ShowUserEntryPage()
		{
			try
			{
				// [YmActivate場所]\Wizard.exe
				string exe = Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName;

				// [YmActivate場所]\
				string path = Path.GetDirectoryName(exe);

				// ..\mc\YmUserRegist.exe
				path = Path.GetDirectoryName(path);
				// The program sits in an mc folder beside the wizard's own folder: for
				// C:\A\Wizard\Wizard.exe the path becomes C:\A\mc\YmUserRegist.exe, and that
				// file's folder becomes the working directory.
				path = Path.Combine(path, @"mc\YmUserRegist.exe");

				ProcessStartInfo psi = new ProcessStartInfo
				{
					FileName = path,
					WorkingDirectory = Path.GetDirectoryName(path)
				};

				// Without a serial number the program starts with no arguments.
				if (ProductInfo.SerialNo != null)
				{
					psi.Arguments = $"/S:{ProductInfo.SerialNo}";
				}

				// The Process handle is released at once; the wizard does not wait for the
				// registration program to exit.
				using (Process.Start(psi))
				{
				}
			}
			catch (Exception exception)
			{
				// Any failure, such as a missing or inaccessible executable, is logged and then
				// shown to the user instead of propagating.
				logger.Error(new MaintenanceCode(13501), "ユーザー登録の起動に失敗しました。", exception);

				StringBuilder msg = new StringBuilder();
				msg.AppendLine("ユーザー登録を開始できませんでした。");
				msg.AppendLine();
				msg.Append("ユーザー登録に必要なファイルが破損またはアクセスできない状態になっています。");
				msg.Append("「サンプル ライセンス認証管理」を修復することで改善する可能性があります。");

				// メッセージを表示して、エラーが発生したことを通知します。
				DialogService.ShowErrorMessageBox(msg.ToString());
			}
		}

		#endregion

		/// <summary>
		/// 製品情報
		/// </summary>
		ProductInfo ProductInfo { get; set; }

		bool _isOnline = true;
		/// <summary>
		/// オンラインか
		/// </summary>
		public bool IsOnline
		{
			get
			{
				return this._isOnline;
			}
			set
			{
				if (this._isOnline != value)
				{
					this._isOnline = value;
					this.OnPropertyChanged(() => this.IsOnline);
				}
			}
		}
	}
}
