/*
 * Hosts the message list and a detail panel. The list picks each item's template through
 * ObtatoInformationAreaTemplateSelector. Selecting an individual notice hands it to the view
 * model held in DataContext, and CloseDetailInfo stops the detail panel's running animations.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Obtato.MessageCenter.Client.ViewModel.Home;

namespace Obtato.MessageCenter.Client.View.Home.Controls
{
    /// <summary>
    /// ObtatoInformationArea.xaml の相互作用ロジック
    /// </summary>
    public partial class ObtatoInformationArea
    {
        public ObtatoInformationArea()
        {
            InitializeComponent();
            // Set after InitializeComponent so listView already exists; the selector looks its
            // templates up from this list.
            this.listView.ItemTemplateSelector = new ObtatoInformationAreaTemplateSelector(this.listView);
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The scroll viewer lives inside the control template, so FindName only finds it once
            // the template has been applied, which is why this runs on Loaded.
            var viewer = this.listView.Template.FindName("templateScrollViewer", this.listView) as ScrollViewer;
            viewer.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
        }

        private void itemButton_Select(object sender, RoutedEventArgs e)
        {
            var control = e.OriginalSource as Control;
            if (control == null)
            {
                return;
            }

            var message = control.DataContext as Obtato.MessageCenter.Client.Model.DeliveryMessage;
            if (message == null)
            {
                // 個別お知らせ以外が選択されたときは何もしない
                return;
            }

            // DataContext must be an ObtatoInformationAreaViewModel; any other type makes this
            // cast throw.
            var viewModel = (ObtatoInformationAreaViewModel)this.DataContext;
            viewModel.SetSelectedMessageWithOpenUrl(message);
        }

        /// <summary>
        /// 詳細情報エリアのURLを閉じる
        /// </summary>
        public void CloseDetailInfo()
        {
            // アニメーション終了
            if(this.detailView.HasAnimatedProperties)
            {
                // Passing null removes the animation, so Margin and Opacity fall back to their
                // non-animated values.
                this.detailView.BeginAnimation(Grid.MarginProperty, null);
                this.detailView.BeginAnimation(Grid.OpacityProperty, null);
            }
        }
    }
}
