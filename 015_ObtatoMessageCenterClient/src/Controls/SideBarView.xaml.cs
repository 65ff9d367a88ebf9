/*
 * Code-behind for a WPF user control that only loads the content defined in its XAML.
 */
using System.Windows.Controls;

namespace Obtato.MessageCenter.Client.Controls {
    /// <summary>
    /// SideBarView.xaml の相互作用ロジック
    /// </summary>
    public partial class SideBarView : UserControl {
        #region コンストラクタ

        public SideBarView() {
            // Builds the elements declared in the XAML; without this call the control shows
            // nothing.
            InitializeComponent();
        }

        #endregion
    }
}
