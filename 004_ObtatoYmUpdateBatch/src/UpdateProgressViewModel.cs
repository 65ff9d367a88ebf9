/*
 * Drives the progress window through two phases: a background worker runs DownloadFireworks and
 * waits until it reports completion, then on the UI thread every module is checked as downloaded,
 * one UpdateInstaller is built per module and they are handed to InstallFireworks. Phase is the
 * shared state that decides the explanatory text, the bar's scale and whether cancelling is
 * allowed, and each setter raises PropertyChanged for the bound values it affects. Failures close
 * the window through the messenger and end the process through Application.Shutdown with an exit
 * code.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using Obtato.IxroTo;
using Obtato.IxroTo.Log;
using Obtato.YmUpdateBatch.Mvvm;
using Obtato.YmUtil;
using Obtato.YmWorkflow.UpdateFireworks;
using Obtato.YmUpdateBatch.ProcessInterface;
using Obtato.YmWorkflow.ProcessInterface;
using Obtato.YmWorkflow.Downloader;

namespace Obtato.YmUpdateBatch
{
	/// <summary>
	/// 進捗画面のViewModelクラス
	/// </summary>
	internal class UpdateProgressViewModel : INotifyPropertyChanged
	{
		/// <summary>
		/// ロガー
		/// </summary>
		private static readonly Logger log = new Logger();
        /// <summary>
		/// ダウンロードの実行
		/// </summary>
		protected DownloadFireworks dlFw;

		#region フィールド

		/// <summary>
		/// 現在の処理フェーズ
		/// </summary>
		private UpdatePhase phase;

		/// <summary>
		/// ダウンロード処理の進捗率（パーセント）
		/// </summary>
		private int downloadProgress = 0;

		/// <summary>
		/// インストール処理の進捗率（パーセント）
		/// </summary>
		private int installProgress = 0;

		/// <summary>
		/// インストール対象モジュール数
		/// </summary>
		private int installModuleCount = 0;

		/// <summary>
		/// 進捗率表示テキスト
		/// </summary>
		private string progressText;

		#endregion

		#region コンストラクタ

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="fireworks">アプリケーションのFireworks</param>
		/// <param name="context">アップデート処理のコンテキスト</param>
		public UpdateProgressViewModel(AppFireworks fireworks,
			UpdateBatchContext context)
		{
			this.Fireworks = fireworks;
			this.Context = context;
		}

		#endregion

		#region プロパティ

		/// <summary>
		/// タイトル
		/// </summary>
		public string Title
		{
			get
			{
				return "サンプルオンラインアップデート";
			}
		}

		/// <summary>
		/// 説明文
		/// </summary>
		public string Information
		{
			get
			{
				// The text above the bar follows Phase; any value other than Download or Install
				// gives an empty string.
				switch (this.Phase)
				{
					case UpdatePhase.Download:
						return "ダウンロードを行っています。";
					case UpdatePhase.Install:
						return "インストールを行っています。";
					default:
						return string.Empty;
				}
			}
		}

		/// <summary>
		/// 進捗率表示テキスト
		/// </summary>
		public string ProgressText
		{
			get
			{
				return this.progressText;
			}
			set
			{
				this.progressText = value;

				this.OnPropertyChanged("ProgressText");
			}
		}

		/// <summary>
		/// 処理キャンセル可否
		/// </summary>
		public bool IsCancellable
		{
			get
			{
				// Phase starts as Download, the enum's first member and so the field's default, so
				// cancelling is allowed from the start until StartInstall switches to Install.
				return (this.Phase == UpdatePhase.Download);
			}
		}

		/// <summary>
		/// 進捗率（パーセント）
		/// </summary>
		public int ProgressPercentage
		{
			get
			{
				// Units depend on the phase: a 0–100 percentage while downloading, but a count of
				// installed modules while installing, which ProgressMaximum matches with the
				// module count.
				switch (this.Phase)
				{
					case UpdatePhase.Download:
						return this.DownloadProgress;
					case UpdatePhase.Install:
						return this.InstallProgress;
					default:
						return 0;
				}
			}
		}

		/// <summary>
		/// 最大進捗率（パーセント）
		/// </summary>
		public int ProgressMaximum
		{
			get
			{
				switch (this.Phase)
				{
					case UpdatePhase.Download:
						return 100;
					case UpdatePhase.Install:
						return this.InstallModuleCount;
					default:
						return 100;
				}
			}
		}

		/// <summary>
		/// 現在の処理フェーズ
		/// </summary>
		protected UpdatePhase Phase
		{
			get
			{
				return this.phase;
			}
			set
			{
				this.phase = value;

				// Information, IsCancellable, ProgressMaximum and ProgressPercentage are all
				// computed from Phase, so their bindings refresh only because these notifications
				// are raised here too.
				this.OnPropertyChanged("Phase");
				this.OnPropertyChanged("Information");
				this.OnPropertyChanged("IsCancellable");
				this.OnPropertyChanged("ProgressMaximum");
				this.OnPropertyChanged("ProgressPercentage");
			}
		}

		/// <summary>
		/// ダウンロード処理の進捗率（パーセント）
		/// </summary>
		protected int DownloadProgress
		{
			get
			{
				return this.downloadProgress;
			}
			set
			{
				this.downloadProgress = value;

				this.OnPropertyChanged("ProgressPercentage");
			}
		}

		/// <summary>
		/// インストール処理の進捗率（パーセント）
		/// </summary>
		protected int InstallProgress
		{
			get
			{
				return this.installProgress;
			}
			set
			{
				this.installProgress = value;

				this.OnPropertyChanged("ProgressPercentage");
			}
		}

		/// <summary>
		/// インストール対象モジュール数
		/// </summary>
		protected int InstallModuleCount
		{
			get
			{
				return this.installModuleCount;
			}
			set
			{
				this.installModuleCount = value;
				this.OnPropertyChanged("ProgressMaximum");
			}
		}

		/// <summary>
		/// アプリケーションのFireworks
		/// </summary>
		public AppFireworks Fireworks { get; set; }

		/// <summary>
		/// アップデート処理のコンテキスト
		/// </summary>
		public UpdateBatchContext Context { get; set; }

		#endregion

		#region イベント

		/// <summary>
		/// プロパティ変更時に発行されるイベント
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		#endregion

		#region メソッド

		/// <summary>
		/// アップデート処理を非同期実行する
		/// </summary>
		public void UpdateAsync()
		{
			// Stays unsignalled until the download's Completed handler sets it; DoWork waits on it
			// so the worker does not finish before the download has reported completion.
			ManualResetEvent evnt = new ManualResetEvent(false);

			BackgroundWorker worker = new BackgroundWorker();

			worker.DoWork += delegate(object sender, DoWorkEventArgs e)
			{
				// Assigned inside DoWork, so CancelDownload finds it null and does nothing until
				// the worker has started.
				dlFw = new DownloadFireworks(this);

                //ダウンロード進捗通知
                dlFw.ProgressChanged += (sender2, e2) =>
                {
                    this.DownloadProgress = e2.Progress.GetAverageValue();

                    // The shown index is the downloaded count plus one, capped at the total: with
                    // 5 modules and 2 downloaded it reads 3 of 5, and once all 5 are done it stays
                    // 5 of 5.
                    int count = this.Context.UpdateModules.Count(m => ModuleDownloader.IsDownloaded(m));
                    if (count < this.Context.UpdateModules.Count)
                    {
                        count++;
                    }
                    this.ProgressText = string.Format("「{0}」\n（{1} 個 / {2} 個中）\n（{3:N0} byte / {4:N0} byte中）"
                        , e2.Module.module_name
                        , count
                        , this.Context.UpdateModules.Count
                        , e2.Progress.GetAverageBytesReceived()
                        , e2.Progress.GetAverageTotalBytesToReceive());
                };

                //ダウンロード終了
                dlFw.Completed += (sender2, e2) =>
                {
                    evnt.Set();
                };

                dlFw.Fire();

				evnt.WaitOne();
			};

			worker.RunWorkerCompleted += (sender, e) =>
			{
				worker.Dispose();

                // An exception thrown in DoWork, such as from constructing or firing
                // DownloadFireworks, arrives here as e.Error; this handler runs on the UI thread
                // because the worker was started from it.
                if (e.Cancelled || e.Error != null)
                {
					MessagePresenter.ShowDownloadFailedMessage(null);
					App.Current.Shutdown((int)BatchExitCode.ダウンロード失敗);
				}
				else
				{
					// Reaching here only means the download reported completion;
					// DownloadFireworks_Completed still checks every module before installing.
					this.DownloadFireworks_Completed(dlFw, EventArgs.Empty);
				}
			};

			worker.RunWorkerAsync();
		}

		/// <summary>
		/// ダウンロード処理を中止します。
		/// </summary>
		public void CancelDownload()
		{
			if (dlFw != null)
			{
				this.dlFw.FireCancel();
			}
		}

		/// <summary>
		/// プロパティ変更イベントを発行します。
		/// </summary>
		/// <param name="propertyName">プロパティ名</param>
		protected virtual void OnPropertyChanged(string propertyName)
		{
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(
					this,
					new PropertyChangedEventArgs(propertyName));
			}
		}

		/// <summary>
		/// ダウンロード完了時処理
		/// </summary>
		/// <param name="sender">イベント発行元</param>
		/// <param name="e">イベント発生データ</param>
		private void DownloadFireworks_Completed(object sender, EventArgs e)
		{
			IEnumerable<UpdateInstaller> installers = null;

			try
			{
				// A module that is not downloaded throws here, and the general catch below logs it
				// and exits with code 4 instead of installing a partial set.
				if (!this.Context.UpdateModules.All(m => ModuleDownloader.IsDownloaded(m)))
				{
					throw new System.InvalidOperationException("ダウンロードされていないモジュールがあります。");
				}

				var modules = this.Context.UpdateModules.Where(m => ModuleDownloader.IsDownloaded(m));

				this.InstallModuleCount = modules.Count();

				// Select is deferred, so each UpdateInstaller is created only when the sequence is
				// enumerated by InstallFireworks, not inside this try block.
				installers = modules.Select(m =>
				{
					return new UpdateInstaller(
						this.Context,
						m,
						ModuleDownloader.GetDownloadedModulePath(m));
				});

			}
			catch (AbortException error)
			{
				// The window cancels its own Closing until it receives CloseWindowMessage, so this
				// message is what lets it close before the process shuts down with the exception's
				// exit code.
				Messenger.Default.Send(this, new CloseWindowMessage());
				Application.Current.Shutdown((int)error.ExitCode);

				return;
			}
			catch (Exception error)
			{
				log.Error(new MaintenanceCode(43008), "アップデートモジュールのダウンロードに失敗しました。",
					error);
				MessagePresenter.ShowDownloadFailedMessage(null);

				Messenger.Default.Send(this, new CloseWindowMessage());
				Application.Current.Shutdown((int)BatchExitCode.ダウンロード失敗);

				return;
			}

			this.StartInstall(installers);
		}

		/// <summary>
		/// インストール開始時処理
		/// </summary>
		private void StartInstall(IEnumerable<UpdateInstaller> installers)
		{
			try
			{
				// Clearing the text and switching Phase first moves the bar to the install scale
				// and disables cancel before the user is asked about running programs.
				this.ProgressText = string.Empty;
				this.Phase = UpdatePhase.Install;

				RetryWindowMessage message = new RetryWindowMessage();

				// Result is read right after Send, relying on the progress window's registered
				// handler to have filled it: true once no product programs are running, false or
				// null if the user closes the retry dialog without retrying.
				Messenger.Default.Send(this, message);

				if (message.Result == false ||
					message.Result == null)
				{
					log.Warn(new MaintenanceCode(43009), "アップデートモジュールのインストールを中断しました。");
					throw new AbortException(
						YmWorkflow.ProcessInterface.BatchExitCode.安全モード終了);
				}
			}
			catch (AbortException error)
			{
				Messenger.Default.Send(this, new CloseWindowMessage());
				Application.Current.Shutdown((int)error.ExitCode);

				return;
			}
			catch (Exception error)
			{
				log.Error(new MaintenanceCode(43010), "アップデートモジュールのインストールに失敗しました。",
						error);
				MessagePresenter.ShowInstallFailedMessage(null);

				Messenger.Default.Send(this, new CloseWindowMessage());
				// Failures while preparing the install exit with code 5, while download failures
				// use 4.
				Application.Current.Shutdown((int)BatchExitCode.インストール失敗);

				return;
			}

			InstallFireworks installFireworks = new InstallFireworks(this);

			installFireworks.ProgressChanged += (s, ee) =>
			{
				// Only events with a positive ProgressPercentage count as a finished module; the
				// value itself is not used, and each such event adds exactly one.
				if (ee.ProgressPercentage > 0)
				{
					this.InstallProgress += 1;
				}

				UpdateModuleInfo module = ee.UserState as UpdateModuleInfo;

				// As in the download text, the shown index is one past the finished count, capped
				// at the total: with 4 modules and 1 finished it reads 2 of 4.
				int count = this.InstallProgress;
				if (count < this.InstallModuleCount)
				{
					count++;
				}
				this.ProgressText = string.Format("「{0}」\n（{1} 個 / {2} 個中）", module.module_name, count, this.InstallModuleCount);
			};

			installFireworks.Fire(installers);
		}

		#endregion
	}
}
