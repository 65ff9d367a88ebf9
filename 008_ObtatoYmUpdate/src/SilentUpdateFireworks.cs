/*
 * Installs the required-level updates without showing a window. It picks the modules from
 * ToUninstallModules that are not of segment M, are installable for the user's segment and are at
 * least required. It then checks the registration number, builds an UpdateBatchContext, cancels
 * the worker and runs the executor through UpdateBatchFireworks. After that it disposes the
 * context and shuts the application down.
 */
namespace Obtato.YmUpdate
{
	using System.Collections.Generic;
	using System.Linq;
	using Obtato.IxroTo.BizLogic.OnlineUpdate;
	using Obtato.IxroTo.Log;
	using Obtato.YmUpdate.Services;
	using Obtato.YmUtil;
	using Obtato.YmWorkflow;
	using Obtato.YmWorkflow.ProcessInterface;
	using Obtato.YmWorkflow.UpdateFireworks;

	/// <summary>
	/// 画面を表示せずに、必須レベルのアップデートモジュールを導入する花火
	/// </summary>
	class SilentUpdateFireworks
	{
		private static readonly Logger log = new Logger();

		/// <summary>
		/// Initializes a new instance of the SilentUpdateFireworks class.
		/// </summary>
		/// <param name="context">ファイアーワークコンテキスト</param>
		public SilentUpdateFireworks(FireworkContext context)
		{
			this.Context = context;
		}

		/// <summary>
		/// ファイアーワークコンテキスト
		/// </summary>
		protected FireworkContext Context { get; private set; }

		/// <summary>
		/// 花火を実行する
		/// </summary>
		public void Fire()
		{
			// 選択画面の初期選択と同じく、導入できる必須レベルのモジュールを対象とする（バージョンアップ製品は自動導入しない）
			var modules = this.Context.ToUpdateModuleCollection().ToUninstallModules().UpdateModules
				.Where(m => m.Segment != Segment.M && m.IsInstallableSegment(this.Context.UserSegment) && m.IsMoreThanRequired)
				.ToList();
			// An empty selection throws AbortException before any context exists, so there is
			// nothing to dispose.
			if (modules.Count == 0)
			{
				throw new AbortException();
			}

			// 製品登録番号の正当性確認
			FireworkContextExtendedService.CheckObtatoRegNo(this.Context);

			UpdateBatchContext context;
			try
			{
				context = UpdateBatchContext.Create(this.Context);
			}
			catch (UpdateWorkingException ex)
			{
				// An UpdateWorkingException from Create becomes an AbortException, with the
				// original kept as the inner exception.
				throw new AbortException(ex);
			}

			var exitCode = BatchExitCode.Success;
			try
			{
				try
				{
					// A failed worker cancel is swallowed, so the update still runs.
					using (var wc = new WorkerCancelClient())
					{
						wc.Cancel();
					}
				}
				catch
				{
				}

				context.UpdateModules = new List<UpdateModuleInfo>(modules);
				exitCode = new UpdateBatchFireworks().Fire(context);
			}
			finally
			{
				// Only a DecideRestart result clears IsDeleteMutex before Dispose. Any other
				// result disposes with the flag as Create left it, and so does an exception from
				// Fire, where exitCode is still Success.
				if (exitCode == BatchExitCode.DecideRestart)
				{
					context.IsDeleteMutex = false;
				}
				context.Dispose();
			}

			// 画面を持たないため、ここで終了する
			System.Windows.Application.Current.Shutdown();
		}
	}
}
