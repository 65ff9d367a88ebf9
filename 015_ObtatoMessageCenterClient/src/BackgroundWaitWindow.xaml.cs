/*
 * Only loads its XAML layout; the constructor adds nothing beyond InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Resources;

namespace Obtato.MessageCenter.Client
{
    /// <summary>
    /// BackgroundWaitWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class BackgroundWaitWindow : Window
    {
        public BackgroundWaitWindow()
        {
            InitializeComponent();
        }
    }
}
