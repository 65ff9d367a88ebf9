/*
 * Code-behind for a user control with no logic of its own. Only the XAML-generated
 * InitializeComponent runs.
 */
using System.Windows;
using System.Windows.Controls;

namespace Obtato.MessageCenter.Client.View.OpenData.Controls
{
    /// <summary>
    /// SelectedDataDetail.xaml の相互作用ロジック
    /// </summary>
    public partial class SelectedDataDetail : UserControl
    {
        public SelectedDataDetail()
        {
            InitializeComponent();   
        }
    }
}
