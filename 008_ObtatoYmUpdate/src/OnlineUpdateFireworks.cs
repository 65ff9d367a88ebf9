/*
 * Runs the update screen. The constructor builds the view model from the context and pairs it with
 * a new UpdateModuleWindow as both DataContext and Owner, then listens for StartUpdateRequested.
 * Fire clears the cancel flag and shows the window. When an update is requested, the batch runs
 * through UpdateBatchFireworks and its exit code is reported in a message box. The batch context
 * is then disposed, and the exit code decides whether the application shuts down or the window is
 * shown again.
 */
namespace Obtato.YmUpdate
{
	using System;
	using System.Linq;
	using System.Text;
	using System.Windows;
	using Obtato.IxroTo.Def;
	using Obtato.YmUpdate.ProcessInterface;
	using Obtato.YmUpdate.Properties;
	using Obtato.YmUpdate.Services;
	using Obtato.YmWorkflow;
	using Obtato.YmWorkflow.ProcessInterface;
	using Obtato.YmWorkflow.UpdateFireworks;

	class OnlineUpdateFireworks
	{
		public OnlineUpdateFireworks(FireworkContext context)
		{
			var viewModel = new UpdateModuleViewModel(context);
			viewModel.StartUpdateRequested += new EventHandler<UpdateBatchContext>(ViewModel_StartUpdateRequested);
			var view = new UpdateModuleWindow();
			view.DataContext = viewModel;
			viewModel.Owner = view;

			this.ViewModel = viewModel;
			this.View = view;
		}

		/// <summary>
		/// View
		/// </summary>
		protected UpdateModuleWindow View { get; set; }

		/// <summary>
		/// ViewModel
		/// </summary>
		protected UpdateModuleViewModel ViewModel { get; set; }

		/// <summary>
		/// 花火を実行する
		/// </summary>
		public void Fire()
		{
			// Runs before every showing, including retries from the handler below, so an earlier
			// cancel does not carry over.
			this.ViewModel.ResetCancelFlag();
			this.View.Show();
		}

		/// <summary>
		/// 処理コードのメッセージボックスを表示する
		/// </summary>
		/// <param name="code">コード</param>
		private static void ShowBatchExitMessageBox(BatchExitCode code)
		{
			var text = new StringBuilder();

			// Codes with no case here, such as NoInstalledModule, SystemError, RebootRequired and
			// DecideRestart, show no message.
			switch (code)
			{
				case BatchExitCode.Success:			// 成功
					System.Windows.MessageBox.Show(
						"アップデートが完了しました。", 
						Resources.AppCaption, 
						MessageBoxButton.OK,
						MessageBoxImage.Asterisk);
					break;
				case BatchExitCode.UserCanceled:	// ユーザーによってキャンセルされた
					System.Windows.MessageBox.Show(
						Resources.M312, 
						Resources.AppCaption, 
						MessageBoxButton.OK,
						MessageBoxImage.Asterisk);
					break;
				case BatchExitCode.LoginSystemProlony:
					text.AppendLine("オンラインアップデートを中止します。");
					text.Append("しばらく時間をおいてからオンラインアップデートを行ってください。");
					text.Append("再度同じエラーが出た場合は、カスタマーセンターにご連絡ください。");
					Obtato.IxroTo.Controls.CCMessageBox.Show(
						text.ToString(),
						Resources.AppCaption,
						MessageBoxImage.Warning, 
						null);
					break;
				case BatchExitCode.InsufficientDiskFreeSpace:		// 使用可能なディスク容量不足
					System.Windows.MessageBox.Show(
						Resources.M313,
						Resources.AppCaption, 
						MessageBoxButton.OK,
						MessageBoxImage.Stop);
					break;
				case BatchExitCode.LoginBusiness:
					System.Windows.MessageBox.Show(
						Resources.M311, 
						Resources.AppCaption, 
						MessageBoxButton.OK,
						MessageBoxImage.Warning);
					break;
			}
		}

		private void ViewModel_StartUpdateRequested(object sender, UpdateBatchContext context)
		{
			// Stays Success if the batch throws. The catch blocks return before the switch, but
			// the finally block still reads this value.
			BatchExitCode exitCode = BatchExitCode.Success;
			try
			{
				// アップデートの実行
				var fireworks = new UpdateBatchFireworks();
				exitCode = fireworks.Fire(context);

				ShowBatchExitMessageBox(exitCode);
			}
			catch (AbortException)
			{
				// The application shuts down without a message, and the finally block still
				// disposes the context.
				Application.Current.Shutdown();
				return;
			}
			catch
			{
				Obtato.IxroTo.Controls.CCMessageBox.Show(Obtato.IxroTo.Properties.Resources.M325, Resources.AppCaption,
					MessageBoxImage.Stop, null);
				Application.Current.Shutdown();
				return;
			}
			finally
			{
				if (null != context)
				{
					// ミューテックス解放を回避でき、かつオンラインアップデート再実行を要求する場合
					if (exitCode == BatchExitCode.DecideRestart)
					{
						// When a restart is decided, the mutex is kept by clearing IsDeleteMutex
						// before Dispose, which has to come after this flag is set.
						context.IsDeleteMutex = false;
					}
					context.Dispose();
				}
			}

			// Codes listed first end the application. LoginBusiness and any unlisted code reopen
			// the window through Fire. For example, InsufficientDiskFreeSpace shows M313 and then
			// returns the user to the module window.
			switch (exitCode)
			{
				case BatchExitCode.Success:
				case BatchExitCode.UserCanceled:
				case BatchExitCode.NoInstalledModule:
				case BatchExitCode.SystemError:
				case BatchExitCode.RebootRequired:
				case BatchExitCode.DecideRestart:
					// 終了
					Application.Current.Shutdown();
					break;
				case BatchExitCode.LoginBusiness:
				default:
					// リトライ
					this.Fire();

					break;

			}
		}
	}
}
