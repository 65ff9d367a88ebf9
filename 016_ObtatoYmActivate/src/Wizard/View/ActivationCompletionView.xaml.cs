/*
 * Code-behind for the activation-complete screen, whose only control is a close button; once the
 * control is loaded, that button receives keyboard focus.
 */
using System.Windows;
using System.Windows.Controls;

namespace Obtato.YmActivate.Wizard.View {
	/// <summary>
	/// ActivationCompletionView.xaml の相互作用ロジック
	/// </summary>
	public partial class ActivationCompletionView : UserControl {

		/// <summary>
		/// コンストラクタ。
		/// </summary>
		public ActivationCompletionView() {
			InitializeComponent();
		}

		private void UserControl_Loaded(object sender, RoutedEventArgs e) {
			btnClose.Focus();
		}
	}
}
