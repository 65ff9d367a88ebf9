/*
 * After the user confirms, takes the self-update module from the downloaded file when one is
 * there, or else from a download dialog. It then starts the module elevated and logs the start. A
 * cancelled confirmation returns without doing anything, and an empty path throws.
 */
namespace Obtato.YmUpdate
{
	using System;
	using System.Diagnostics;
	using System.Windows;
	using Obtato.IxroTo.Log;
	using Obtato.YmUtil;
	using Obtato.YmWorkflow.Downloader;
	using Obtato.YmWorkflow.UpdateFireworks;

	/// <summary>
	/// 自己アップデートモジュールのダウンロードと起動を行うクラス
	/// </summary>
	static class SelfUpdateInstaller
	{
		private static readonly Logger log = new Logger();

		/// <summary>
		/// 利用者の確認後、自己アップデートモジュールをダウンロードして起動する
		/// </summary>
		/// <param name="module">自己アップデートモジュール</param>
		/// <param name="context">ファイアーワークコンテキスト</param>
		public static void Install(SelfUpdateModuleInfo module, FireworkContext context)
		{
			if (SelfUpdateConfirmMessageBox.Show() != MessageBoxResult.OK)
			{
				return;
			}

			var progress = new DownloadSelfUpdateProgress();
			string path;
			// When this returns true no dialog is shown, and the path comes from ModuleDownloader.
			if (progress.SetSelfUpdateModuleAndIsInstalled(module))
			{
				path = ModuleDownloader.GetDownloadedModulePath(module);
			}
			else
			{
				progress.ShowDialog();
				path = progress.OutputPath;
			}

			// A null or empty path after either branch ends here with an exception, before any
			// process is started.
			if (string.IsNullOrEmpty(path))
			{
				throw new InvalidOperationException("自己アップデートモジュールをダウンロードできませんでした。");
			}

			// 自己アップデートモジュールは権限を昇格して起動する
			var startInfo = new ProcessStartInfo(path);
			startInfo.UseShellExecute = true;
			startInfo.Verb = "runas";
			// The started process is disposed at once and not waited for; only its handle is
			// released.
			using (Process.Start(startInfo))
			{
			}
			log.Info(new MaintenanceCode(20109), "自己アップデートモジュールを起動しました。");
		}
	}
}
