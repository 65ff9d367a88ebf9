/*
 * Dialog asking the user to close running product programs; only the retry button sets
 * DialogResult to true, so any other way of closing gives ShowDialog a false or null result.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Obtato.YmUpdateBatch
{
	/// <summary>
	/// RetryWindow.xaml の相互作用ロジック
	/// </summary>
	public partial class RetryWindow : Window
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public RetryWindow()
		{
			InitializeComponent();
		}

		/// <summary>
		/// 再試行ボタン_Clickイベントのイベントハンドラ
		/// </summary>
		/// <param name="sender">イベントの発行元</param>
		/// <param name="e">Clickイベントの発生データ</param>
		private void RetryButton_Click(object sender, RoutedEventArgs e)
		{
			this.DialogResult = true;
			this.Close();
		}

		/// <summary>
		/// 読込終了イベントのイベントハンドラ
		/// </summary>
		/// <param name="sender">イベントの発行元</param>
		/// <param name="e">読込終了イベントの発生データ</param>
		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			// Focus starts on the retry button so it can be pressed from the keyboard.
			Keyboard.Focus(this.retryButton);
		}
	}
}
