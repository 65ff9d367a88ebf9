/*
 * Runs the update executor, YmUpdateBatch.exe by default. It starts an XmlFileService for the
 * update context and passes that service's file path, quoted, as the only argument. The executor
 * is started elevated. Fire blocks until the executor exits and returns its exit code as a
 * BatchExitCode. The service is disposed only after the wait, so it lives as long as the executor.
 */
namespace Obtato.YmUpdate.Services
{
	using System;
	using System.Diagnostics;
	using System.IO;
	using Obtato.IxroTo.Log;
	using Obtato.YmUpdate.ProcessInterface;
	using Obtato.YmUtil;
	using Obtato.YmWorkflow.ProcessInterface;
	using Obtato.YmWorkflow.UpdateFireworks;

	/// <summary>
	/// オンラインアップデートモジュール(実行処理)を起動して、アップデートを実行する花火
	/// </summary>
	class UpdateBatchFireworks
	{
		private static readonly Logger log = new Logger();

		/// <summary>
		/// Initializes a new instance of the UpdateBatchFireworks class.
		/// </summary>
		public UpdateBatchFireworks()
		{
			// The default is the application's base directory; BatchPath can be set to another
			// path before Fire.
			this.BatchPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "YmUpdateBatch.exe");
		}

		/// <summary>
		/// 実行処理のパス
		/// </summary>
		public string BatchPath { get; set; }

		/// <summary>
		/// 更新コンテキストをファイルで渡して実行処理を起動し、終了を待つ
		/// </summary>
		/// <param name="context">更新コンテキスト</param>
		/// <returns>実行処理の終了コード</returns>
		public BatchExitCode Fire(UpdateBatchContext context)
		{
			using (var service = new XmlFileService(context))
			{
				service.Start();

				// 実行処理は管理者権限を必要とするため、昇格して起動する
				var startInfo = new ProcessStartInfo(this.BatchPath, "\"" + service.FilePath + "\"");
				startInfo.UseShellExecute = true;
				startInfo.Verb = "runas";

				using (var process = Process.Start(startInfo))
				{
					process.WaitForExit();

					var exitCode = (BatchExitCode)process.ExitCode;
					// The raw integer is logged, so an exit code outside BatchExitCode still shows
					// as a number.
					log.Info(new MaintenanceCode(42002), string.Format("オンラインアップデートモジュール(実行処理)が終了しました。（戻り値：{0}）", process.ExitCode));
					return exitCode;
				}
			}
		}
	}
}
