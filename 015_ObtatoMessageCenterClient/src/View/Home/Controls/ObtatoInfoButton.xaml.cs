/*
 * Code-behind for a message list button that adds nothing to MessageItemButton except loading its
 * own XAML, which declares no content.
 */
using System.Windows;
using System.Windows.Controls;
using Obtato.MessageCenter.Client.Model;
using Obtato.MessageCenter.Client.Log;

namespace Obtato.MessageCenter.Client.View.Home.Controls
{
    /// <summary>
    /// ObtatoInfoButton.xaml の相互作用ロジック
    /// </summary>
    public partial class ObtatoInfoButton : MessageItemButton
    {
        public ObtatoInfoButton()
        {
            this.InitializeComponent();
        }
    }
}
