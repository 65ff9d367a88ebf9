/*
 * Drives the dialog that asks the user to confirm the activation number. After Setup it cannot be
 * closed plainly. Its commit command runs the caller's callback first and then closes the dialog,
 * passing the completion page as the next page.
 */
using Obtato.YmActivate.Mvvm;
using System;

namespace Obtato.YmActivate.Wizard.ViewModel.Dialog
{
	/// <summary>
	/// 番号確定確認ダイアログ
	/// </summary>
	public class ConfirmCommitActivationNoDialogViewModel : DialogViewModelBase
	{
		/// <summary>
		/// コマンドの実行結果をハンドリング可能にするためのデリゲート
		/// </summary>
		public Action CallbackExecutedCommitCommand = () => { };
		/// <summary>
		/// 初期化します
		/// </summary>
		public ConfirmCommitActivationNoDialogViewModel()
		{
			if (IsInDesignMode)
			{
				return;
			}
		}

		protected override void OnSetup()
		{
			base.OnSetup();

			// Forces the user to answer through the commit command or another explicit command.
			this.IsClosable = false;

			this.InitializeCommands();
		}

		void InitializeCommands()
		{
			this.CommitCommand = new RelayCommand(() =>
			{
				// Starts as an empty delegate, so the command works even when no caller has
				// replaced it.
				this.CallbackExecutedCommitCommand();

				this.Redirect(new ActivationCompletionViewModel());
			});
		}

		/// <summary>
		/// 番号を確定させるコマンド
		/// </summary>
		public RelayCommand CommitCommand { get; private set; }
	}
}
