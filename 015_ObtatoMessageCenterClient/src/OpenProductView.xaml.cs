/*
 * Code-behind for the product launcher page. It moves yia upward while hiding header and tool,
 * reverses this on request, and stops those animations at once when the view model refreshes. The
 * view model lives on the main window's view model, so the page subscribes to its Refreshing event
 * in the constructor and unsubscribes on Unloaded.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Obtato.MessageCenter.Client
{
    /// <summary>
    /// OpenProductView.xaml の相互作用ロジック
    /// </summary>
    public partial class OpenProductView : Page
    {
        public OpenProductView()
        {
            this.InitializeComponent();            
          
            OpenProductViewModel vm = (((Application.Current.MainWindow) as InformationWindow).DataContext as InformationWindowViewModel).OpenProductViewModel;
            this.DataContext = vm;
            vm.Refreshing += new EventHandler(vm_Refreshing);
            this.Unloaded += new RoutedEventHandler(OpenProductView_Unloaded);
        }

        private void OpenProductView_Unloaded(object sender, RoutedEventArgs e)
        {
            var vm = (((Application.Current.MainWindow) as InformationWindow).DataContext as InformationWindowViewModel).OpenProductViewModel;
            // Without this removal, the long-lived view model would keep a reference to the page
            // and keep calling vm_Refreshing after the page has left the screen.
            vm.Refreshing -= this.vm_Refreshing;
        }

        private void vm_Refreshing(object sender, EventArgs e)
        {
            // 詳細情報を閉じる
            yia.CloseDetailInfo();
            // Passing null to BeginAnimation removes the animation, so margin and opacity snap
            // back to their base values at once.
            if (yia.HasAnimatedProperties)
            {
                // アニメーションを瞬時に停止する
                yia.BeginAnimation(FrameworkElement.MarginProperty, null);
                this.header.BeginAnimation(UIElement.OpacityProperty, null);
                this.tool.BeginAnimation(UIElement.OpacityProperty, null);
            }
        }

        // アニメーション開始後の移動量
        public Thickness AnimationMoveAmount
        {
            get
            {
                // Adds the actual heights of the first four grid rows plus 2; rows of 40, 30, 20
                // and 10 give 102, which becomes a top margin of -102. With fewer than four rows,
                // only the rows present are added.
                double height = this.grid.RowDefinitions.Take(4).Sum(r => r.ActualHeight) + 2; // 2:余白
                return new Thickness(0, -height, 0, 0);
            }
        }

        private void AnimationStart(Object sender, RoutedEventArgs e)
        {
            // ObtatoInformationAreaを上に移動させる
            Storyboard op = (Storyboard)this.FindResource("open");
            // The key frame value is set just before Begin, so the distance matches the layout at
            // the moment the animation starts.
            op.SetValue(Storyboard.TargetProperty, this.yia);
            ((ThicknessAnimationUsingKeyFrames)op.Children[0]).KeyFrames[0].Value = AnimationMoveAmount;
            op.Begin();

            // 製品ランチャーを非表示にする
            Storyboard op_o = (Storyboard)this.FindResource("open_other");
            op_o.SetValue(Storyboard.TargetProperty, this.header);
            op_o.Begin();

            // 指差しくん、ソフト診断を非表示にする
            Storyboard op_o2 = (Storyboard)this.FindResource("open_other");
            op_o2.SetValue(Storyboard.TargetProperty, this.tool);
            op_o2.Begin();
        }

        private void AnimationEnd(Object sender, RoutedEventArgs e)
        {
            // ObtatoInformationAreaを元の位置に戻す
            Storyboard cl = (Storyboard)this.FindResource("close");
            cl.SetValue(Storyboard.TargetProperty, this.yia);
            cl.Begin();

            // 製品ランチャーを表示する
            Storyboard cl_o = (Storyboard)this.FindResource("close_other");
            cl_o.SetValue(Storyboard.TargetProperty, this.header);
            cl_o.Begin();

            // 指差しくん、ソフト診断を表示する
            Storyboard cl_o2 = (Storyboard)this.FindResource("close_other");
            cl_o2.SetValue(Storyboard.TargetProperty, this.tool);
            cl_o2.Begin();
        }
    }
}
