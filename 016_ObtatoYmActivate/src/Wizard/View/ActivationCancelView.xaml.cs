/*
 * Code-behind for the activation-cancelled screen; it builds the XAML layout and, once loaded,
 * gives keyboard focus to the close button.
 */
using System.Windows;
using System.Windows.Controls;

namespace Obtato.YmActivate.Wizard.View {
	/// <summary>
	/// ActivationCancelView.xaml の相互作用ロジック
	/// </summary>
	public partial class ActivationCancelView : UserControl {

		/// <summary>
		/// コンストラクタ。
		/// </summary>
		public ActivationCancelView() {
			InitializeComponent();
		}

		private void UserControl_Loaded(object sender, RoutedEventArgs e) {
			btnClose.Focus();
		}
	}
}
