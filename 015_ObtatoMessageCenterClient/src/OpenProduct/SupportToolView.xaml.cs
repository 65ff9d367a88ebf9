/*
 * Code-behind for a Grid-based view. Its constructor only loads the XAML-defined content through
 * InitializeComponent, and it holds no logic or state of its own.
 */
using Obtato.MessageCenter.Client.Log;
using Obtato.MessageCenter.Client.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace Obtato.MessageCenter.Client.OpenProduct
{
    /// <summary>
    /// SupportToolView.xaml の相互作用ロジック
    /// </summary>
    public partial class SupportToolView : Grid
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SupportToolView()
        {
            InitializeComponent();
        }     
    }
}
