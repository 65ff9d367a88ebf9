/*
 * Prepares and starts one update run. The constructor logs startup, reads the request file named
 * by the first argument into Context, initializes client information and takes a per-product
 * mutex, raising AbortException with a specific exit code when arguments are missing, reading
 * fails or another copy holds the mutex. Fire, called after construction, requires administrator
 * rights and at least one module, then shows the progress window with a view model sharing this
 * Context. Dispose releases the mutex at application exit.
 */
using System;
using System.Reflection;
using Obtato.IxroTo;
using Obtato.IxroTo.BizLogic.Client;
using Obtato.IxroTo.BizLogic.OnlineUpdate;
using Obtato.IxroTo.BizLogic.ProductApp;
using Obtato.IxroTo.Log;
using Obtato.YmUpdateBatch.ProcessInterface;
using Obtato.YmUtil;
using Obtato.YmUtil.Toolkit;
using Obtato.YmWorkflow;
using Obtato.YmWorkflow.ProcessInterface;
using Obtato.YmWorkflow.UpdateFireworks;

namespace Obtato.YmUpdateBatch
{
	/// <summary>
	/// アプリケーションのロジックを実行するクラス
	/// </summary>
	internal class AppFireworks : IDisposable
	{
		/// <summary>
		/// ロガー
		/// </summary>
		private static readonly Logger log = new Logger();

        #region フィールド

        /// <summary>
        /// 多重起動防止用のミューテックス
        /// </summary>
        private ProductMutex mutex;

		#endregion

		#region コンストラクタ

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="args">モジュール呼出し時の引数</param>
		public AppFireworks(string[] args)
		{
            // バージョン情報のログ
            string ModuleFile = Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName;
            log.InfoVersionLog(ModuleFile);

            log.Info(new MaintenanceCode(43000),
				"オンラインアップデートモジュール(実行処理)が起動しました。");

			try
			{
				if (args == null ||
					args.Length < 1)
				{
					log.Fatal(new MaintenanceCode(30002),
						"引数が不正です。");

                    throw new AbortException(
                        YmWorkflow.ProcessInterface.BatchExitCode.引数エラー検出);
                }

                // Context is copied out before the client is disposed at the end of the using
                // block.
                using (XmlFileClient request = new XmlFileClient(args[0]))
                {
                    // サーバー通信で使用するネットワーク認証トークン(事前認証チケット)の 作成
                    request.InitializeNetworkSecurityToken();
                    this.Context = request.Context;
                }
                ClientInfo.Instance.Initialize();

                ProductInfo currentProduct = null;

                currentProduct = Context.Product;

                // The mutex is keyed by this name and the current product; Lock returning false
                // means another copy holds it, which ends the run with the duplicate-start exit
                // code.
                this.mutex = new ProductMutex("YmUpdateBatch", currentProduct);

                // 多重起動チェック
                if (this.mutex.Lock())
                {

                    // アップデート処理の対象となる業種情報を設定する
                    Segment targetSegment = Context.UserSegment;

                    // 起動前のフォルダ構成
                    ProductModuleCollection currentModuleCollection = new ProductModuleCollection(currentProduct, targetSegment);
                    currentModuleCollection.AddUpdateModules(Context.UpdateModules);

                    this.AccountNo = 0;

                    // 対象口座情報を取得
                    if (currentProduct.AccountInfo != null)
                    {
                        // AccountNo stays 0 when the product has no account information or its
                        // Number has no value.
                        this.AccountNo = currentProduct.AccountInfo.Number.HasValue ? (int)currentProduct.AccountInfo.Number.Value : 0;
                    }
                }
                else
                {
                    log.Error(new MaintenanceCode(30003),
                        "多重起動しています。");

                    throw new AbortException(
                        YmWorkflow.ProcessInterface.BatchExitCode.多重起動検出);
                }
            }
			catch (AbortException)
			{
				// Rethrowing keeps the exit code chosen above; without this catch the general
				// handler would replace it with the argument-error code.
				this.Dispose();
				throw;
			}
			catch (Exception error)
			{
				log.Error(new MaintenanceCode(43002),
					"アップデート情報を取得できませんでした。", error);

				// Any other failure, such as reading the request file, is reported with the
				// argument-error exit code and keeps the original exception inside.
				this.Dispose();
				throw new AbortException(
					YmWorkflow.ProcessInterface.BatchExitCode.引数エラー検出, error);
			}
		}

		#endregion

		#region プロパティ

		/// <summary>
		/// 口座番号
		/// </summary>
		public int AccountNo { get; private set; }

		/// <summary>
		/// アップデート処理のコンテキスト
		/// </summary>
		protected UpdateBatchContext Context { get; private set; }


        #endregion

        /// <summary>
        /// リソースの解放を行います。
        /// </summary>
        public void Dispose()
        {
            if (this.mutex != null)
            {
                // Unlock runs only while the lock is held, and the mutex is disposed either way.
                if (this.mutex.IsLocked)
                {
                    this.mutex.Unlock();
                }
                this.mutex.Dispose();
            }
        }

        #region メソッド

        /// <summary>
        /// 処理を実行する
        /// </summary>
        public void Fire()
		{
			// 管理者権限がない場合、強制終了
			if (!SystemEnvironment.IsUserAdministrator())
			{
				log.Error(new MaintenanceCode(43003),
					"処理を続行するには管理者権限が必要です。");

				throw new AbortException(YmWorkflow.ProcessInterface.BatchExitCode.管理者権限なし);
			}

			// 更新対象モジュールなしの場合
			if (this.Context.UpdateModules.Count == 0)
			{
				log.Warn(new MaintenanceCode(43004),
					"導入対象モジュールがありません。");

				// An empty module list ends the run through the abort path with the normal-end
				// code, before any window is created.
				throw new AbortException(
					YmWorkflow.ProcessInterface.BatchExitCode.正常終了);
			}

			UpdateProgressWindow window = new UpdateProgressWindow();


			App.Current.MainWindow = window;

			UpdateProgressViewModel viewModel
				= new UpdateProgressViewModel(this, this.Context);

			window.DataContext = viewModel;
			// Show returns at once; the update itself starts from the window's Loaded handler,
			// which calls UpdateAsync.
			window.Show();
		}

        #endregion
    }
}
