/*
 * Code-behind for the borderless progress window: on its first Loaded event it subscribes to the
 * messenger's close and retry messages and starts the view model's update, and it refuses to close
 * until a CloseWindowMessage arrives. The retry message is answered by showing RetryWindow
 * repeatedly while product programs are still running.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Obtato.IxroTo;
using Obtato.IxroTo.Log;
using Obtato.YmUpdateBatch.Mvvm;
using Obtato.YmUtil;
using Obtato.YmWorkflow;
using Obtato.YmWorkflow.ProcessInterface;
using Obtato.YmWorkflow.UpdateFireworks;

namespace Obtato.YmUpdateBatch
{
	/// <summary>
	/// UpdateProgressWindow.xaml の相互作用ロジック
	/// </summary>
	public partial class UpdateProgressWindow : Window
	{
		/// <summary>
		/// ロガー
		/// </summary>
		private static readonly Logger log = new Logger();

		/// <summary>
		/// 読み込み完了 フラグ
		/// </summary>
		/// <remarks>
		/// Fireworksの起動が、Window.Loaded()ごとに実行されないようにする。
		/// </remarks>
		private bool isLoaded = false;

		/// <summary>
		/// ウィンドウの終了抑止フラグ
		/// </summary>
		private bool isCloseLock = true;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public UpdateProgressWindow()
		{
			this.InitializeComponent();
			this.Initialize();
		}

		/// <summary>
		/// ウィンドウの移動を設定する。
		/// </summary>
		private void Initialize()
		{
			this.header.PreviewMouseLeftButtonDown += (e, m) =>
			{
				// The window has no title bar, so dragging the header is how it is moved.
				this.DragMove();
			};
		}

		/// <summary>
		/// Windowを閉じる
		/// </summary>
		private void CloseWindow(CloseWindowMessage msg)
		{
			this.isCloseLock = false;
			this.Close();
		}

		/// <summary>
		/// 実行中の製品アプリが見つかった場合のリトライ窓を出す
		/// </summary>
		private void ShowRetryWindow(RetryWindowMessage msg)
		{
			RetryViewModel vm = new RetryViewModel();
			// Checked again after each retry; if nothing is running at the first check, Result
			// becomes true without any dialog being shown.
			while (vm.IsRunningObtatoPrograms())
			{
				RetryWindow win = new RetryWindow();
				win.DataContext = vm;
				win.Owner = this;
				bool? result = win.ShowDialog();

				if (result == false || result == null)
				{
					msg.Result = false;
					return;
				}
			}

			msg.Result = true;
		}

		/// <summary>
		/// Window.Loadedイベントハンドラ
		/// </summary>
		/// <param name="sender">イベントの発行元</param>
		/// <param name="e">Loadedイベントの発生データ</param>
		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			// Besides guarding the update start, the flag keeps the messenger handlers from being
			// registered twice.
			if (!this.isLoaded)
			{
				// Topmost is dropped after the first load, so the window appears above others but
				// does not stay there.
				Topmost = false;
				this.Activate();

				//イベントを１回だけ登録する
				Messenger.Default.Register<CloseWindowMessage>(this, CloseWindow);
				// Both handlers are registered before UpdateAsync so the view model's messages
				// have a receiver.
				Messenger.Default.Register<RetryWindowMessage>(this, ShowRetryWindow);

				((UpdateProgressViewModel)this.DataContext).UpdateAsync();
				this.isLoaded = true;
			}
		}

		/// <summary>
		/// Window.Closingイベントハンドラ
		/// </summary>
		/// <param name="sender">イベントの発行元</param>
		/// <param name="e">Closingイベントの発生データ</param>
		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Closing is cancelled while the lock is set; only CloseWindow clears it.
			e.Cancel = this.isCloseLock;
		}

		/// <summary>
		/// 中止ボタン_Clickのイベントハンドラ
		/// </summary>
		/// <param name="sender">イベントの発行元</param>
		/// <param name="e">Clickイベントの発生データ</param>
		private void CancelButton_Click(object sender, RoutedEventArgs e)
		{
			((UpdateProgressViewModel)this.DataContext).CancelDownload();
		}
	}
}
