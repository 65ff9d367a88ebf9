/*
 * Runs the updater's lifetime: startup builds and fires AppFireworks, turning an AbortException
 * into its own exit code and any other failure into code 7, and exit disposes AppFireworks to
 * release what it holds.
 */
using System;
using System.Windows;

using Obtato.IxroTo;
using Obtato.IxroTo.BizLogic.Client;
using Obtato.IxroTo.Log;
using Obtato.YmUpdateBatch.ProcessInterface;
using Obtato.YmUtil;
using Obtato.YmWorkflow;
using Obtato.YmWorkflow.ProcessInterface;

namespace Obtato.YmUpdateBatch
{
	/// <summary>
	/// App.xaml の相互作用ロジック
	/// </summary>
	public partial class App : Application
	{
		/// <summary>
		/// ロガー
		/// </summary>
		private static readonly Logger log = new Logger();

		/// <summary>
		/// 処理を実行するFireworks
		/// </summary>
		private AppFireworks works;

		/// <summary>
		/// スタートアップエベントのイベントハンドラ
		/// </summary>
		/// <param name="sender">イベントの発行元</param>
		/// <param name="e">スタートアップイベントのイベント発生データ</param>
		private void Application_Startup(object sender,
			StartupEventArgs e)
		{
			try
			{
				works = new AppFireworks(e.Args);

				works.Fire();
			}
			catch (AbortException error)
			{
				// Exit codes carried by AbortException, such as for bad arguments or a second
				// running copy, are passed straight to the process.
				this.Shutdown((int)error.ExitCode);
			}
			catch (Exception error)
			{
				log.Fatal(new MaintenanceCode(20200, 3),
					"エラーが発生しました。", error);

				this.Shutdown((int)BatchExitCode.SystemError);
			}
		}

		/// <summary>
		/// ハンドルされなかった例外イベントのイベントハンドラ
		/// </summary>
		/// <param name="sender">イベントの発行元</param>
		/// <param name="e">ハンドルされなかった例外イベントの発生データ</param>
		private void Application_DispatcherUnhandledException(
			object sender,
			System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
		{
			try
			{
				// Logging is wrapped so that a failure while logging cannot stop the shutdown with
				// code 7 below.
				log.Fatal(
					new MaintenanceCode(20200, 4),
					"エラーが発生しました。", e.Exception);
			}
			catch { }

			e.Handled = true;
			this.Shutdown((int)BatchExitCode.SystemError);
		}

		/// <summary>
		/// 終了イベントのイベントハンドラ
		/// </summary>
		/// <param name="sender">イベント発行もと</param>
		/// <param name="e">終了イベントの発生データ</param>
		private void Application_Exit(object sender, ExitEventArgs e)
		{
			try
			{
				// works stays null when the AppFireworks constructor threw, so there is nothing to
				// dispose then.
				if (works != null)
				{
					works.Dispose();
				}

				log.Info(new MaintenanceCode(43001),
					"オンラインアップデートモジュール(実行処理)が終了しました。");
			}
			catch { }
		}
	}
}
