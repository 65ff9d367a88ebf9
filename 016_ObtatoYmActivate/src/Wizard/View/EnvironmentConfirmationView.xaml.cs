/*
 * Plays one of two storyboards, chosen on load from the view model's IsNetworkAvailable flag, and
 * keeps the view model's IsPlaying flag in step with playback. A single button toggles: while
 * playing it jumps to the end state, otherwise it rewinds and replays.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using Obtato.YmActivate.Wizard.ViewModel;
using System.Windows.Media.Animation;

namespace Obtato.YmActivate.Wizard.View {
	public partial class EnvironmentConfirmationView : UserControl {
		/// <summary>
		/// 再生するストーリーボード名
		/// </summary>
		private string _storyboardName;

		/// <summary>
		/// コンストラクタ。
		/// </summary>
		public EnvironmentConfirmationView() {
			InitializeComponent();
		}

		/// <summary>
		/// 再生するアニメーション。
		/// </summary>
		private Storyboard AnimationStoryboard => Resources[_storyboardName] as Storyboard;

		/// <summary>
		/// インジケータのビューモデル。
		/// </summary>
		private EnvironmentConfirmationViewModel ViewModel => DataContext as EnvironmentConfirmationViewModel;

		/// <summary>
		/// 画面がロードされたときの処理。
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void UserControl_Loaded(object sender, RoutedEventArgs e) {
			// 再生制御用ボタンにフォーカスを当てる
			btnAnimeController.Focus();

			// 再生するアニメーションを決定する
			if (ViewModel != null) {
				// The flag is read only on load, so a later change to IsNetworkAvailable does not
				// switch animations.
				_storyboardName = ViewModel.IsNetworkAvailable ? "Storyboard_Security" : "Storyboard_Network";
			}

			// アニメーションを開始する
			StartStoryboard();
		}

		/// <summary>
		/// ストーリーボード終了時の処理
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Storyboard_Completed(object sender, EventArgs e) {
			// ビューモデルがなければ処理を終了する
			if (ViewModel == null) {
				return;
			}

			// ビューモデルに終了したことをセットする
			ViewModel.IsPlaying = false;
		}

		/// <summary>
		/// 再生制御用ボタンのクリックイベント。
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnAnimeController_Click(object sender, RoutedEventArgs e) {
			if (ViewModel == null) {
				return;
			}

			if (ViewModel.IsPlaying) {
				AnimationStoryboard.Pause();

				// 再生中の場合は強制的に止める。
				AnimationStoryboard.Completed -= Storyboard_Completed;
				// Completed is detached first so that forcing the end state does not run
				// Storyboard_Completed; IsPlaying is cleared directly, then the handler is
				// reattached for later runs.
				AnimationStoryboard.SkipToFill();
				ViewModel.IsPlaying = false;
				AnimationStoryboard.Completed += Storyboard_Completed;
			}
			else {
				// 再生が終了している場合は最初に戻して開始する。
				AnimationStoryboard.Seek(TimeSpan.Zero);
				// Seeking to zero rewinds, so the replay starts from the first frame.
				StartStoryboard();
			}
		}

		/// <summary>
		/// アニメーションを開始する。
		/// </summary>
		private void StartStoryboard() {
			if (AnimationStoryboard == null) {
				return;
			}
			if (ViewModel == null) {
				return;
			}

			// IsPlaying is set before Begin so it stays true for the whole run, until
			// Storyboard_Completed or the button clears it.
			ViewModel.IsPlaying = true;
			AnimationStoryboard.Begin();
		}
	}
}
