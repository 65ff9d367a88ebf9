/*
 * A button whose look and content come entirely from its markup; the code only loads that markup.
 */
using System.Windows;
using System.Windows.Controls;
using Obtato.MessageCenter.Client.Properties;

namespace Obtato.MessageCenter.Client.Controls
{
    /// <summary>
    /// SupportButton.xaml の相互作用ロジック
    /// </summary>
    public partial class SupportButton : Button
    {
        public SupportButton()
        {
            InitializeComponent();
        }
    }
}
