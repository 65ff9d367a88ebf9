/*
 * A button whose inner hyperlink forwards its click to the button's own click handling.
 */
using System.Windows;
using System.Windows.Controls;

namespace Obtato.MessageCenter.Client.Controls
{
    /// <summary>
    /// MyPageButton.xaml の相互作用ロジック
    /// </summary>
    public partial class MyPageButton : Button
    {
        public MyPageButton()
        {
            InitializeComponent();
        }

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            // OnClick raises the button's Click event and executes its Command, just as a normal
            // button press does.
            this.OnClick();
        }
    }
}
