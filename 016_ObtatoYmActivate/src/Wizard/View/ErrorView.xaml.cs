/*
 * Code-behind for the error screen; it only builds the XAML layout, with no logic.
 */
using System.Windows.Controls;

namespace Obtato.YmActivate.Wizard.View {
	/// <summary>
	/// ErrorView.xaml の相互作用ロジック
	/// </summary>
	public partial class ErrorView : UserControl {

		/// <summary>
		/// コンストラクタ。
		/// </summary>
		public ErrorView() {
			InitializeComponent();
		}
	}
}
