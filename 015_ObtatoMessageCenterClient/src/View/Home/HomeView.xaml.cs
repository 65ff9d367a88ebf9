/*
 * A home page that takes the HomeViewModel from the main window's view model and uses it as its
 * DataContext. It subscribes to the model's Refreshing event, which closes the detail area and
 * clears the area's margin animation. It unsubscribes again on Unloaded. A template selector picks
 * a product button template by the item's launcher type, looking the templates up as resources
 * from the owning ListBox.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Obtato.MessageCenter.Client.Model;
using Obtato.MessageCenter.Client.Model.Launcher;
using Obtato.MessageCenter.Client.View.Home.Controls;
using Obtato.MessageCenter.Client.ViewModel;
using Obtato.MessageCenter.Client.ViewModel.Home;

namespace Obtato.MessageCenter.Client.View.Home
{
    /// <summary>
    /// HomeView.xaml の相互作用ロジック
    /// </summary>
    public partial class HomeView : Page
    {
        public HomeView()
        {
            this.InitializeComponent();


            // The cast chain requires the main window to be an InformationWindow whose DataContext
            // is an InformationWindowViewModel; otherwise this line throws a
            // NullReferenceException.
            HomeViewModel vm = ((System.Windows.Application.Current.MainWindow as InformationWindow).DataContext
                                    as InformationWindowViewModel).HomeViewModel;

            this.DataContext = vm;

            vm.Refreshing += new EventHandler(vm_Refreshing);
            // The view model's Refreshing event holds a reference to this page, so the Unloaded
            // handler removes that subscription again.
            this.Unloaded += new RoutedEventHandler(HomeView_Unloaded);

            //-- ProductButtonDateTemplateSelectorを関連付け
            //-- DataTemplateSelectorからは自分の属しているコントロールやWindow内にバインドされたモデルにアクセス出来ないので
            //-- コンストラクタでselectorインスタンスへ引数で渡してやる。（苦し紛れ）

            this.PART_Products.ItemTemplateSelector = new ProductButtonsDataTemplateSelector(this.PART_Products);
        }

        /// <summary>
        /// Removal works with a new delegate because delegates with the same target and method
        /// compare equal.
        /// </summary>
        void HomeView_Unloaded(object sender, RoutedEventArgs e)
        {
            ((System.Windows.Application.Current.MainWindow as InformationWindow).DataContext
                                    as InformationWindowViewModel).HomeViewModel.Refreshing -= new EventHandler(vm_Refreshing);
        }

        void vm_Refreshing(object sender, EventArgs e)
        {
            this.yia.CloseDetailInfo();
            if (this.yia.HasAnimatedProperties)
            {
                // Passing null to BeginAnimation removes the running Margin animation, so Margin
                // returns to its base value.
                this.yia.BeginAnimation(ObtatoInformationArea.MarginProperty, null);
            }

        }
    }

    public class ProductButtonsDataTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// セレクターを使用するコントロール
        /// </summary>
        private readonly ListBox OwnerControl;

        #region DataTemplateKeys

        /// <summary>
        /// These strings must match the resource keys in XAML exactly as written.
        /// </summary>
        public string LauncherInfoTemplateKey { get { return "LauncherInfoTemplete"; } }
        public string ShikinNaviTemplateKey { get { return "ShikinNaviTemplate"; } }
        public string VoucherManagementTemplateKey { get { return "VoucherManagementTemplate"; } }

        #endregion

        public ProductButtonsDataTemplateSelector(ListBox owner)
        {
            OwnerControl = owner;
        }


        /// <summary>
        /// For example, a LauncherInfoVoucherManagement item gets VoucherManagementTemplate. Any
        /// other item, including null, falls through to the LauncherInfoTemplete key. FindResource
        /// throws if the key cannot be found from the ListBox upward.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is LauncherInfoShikinNavi)
            {
                return OwnerControl.FindResource(ShikinNaviTemplateKey) as DataTemplate;
            }
            else if (item is LauncherInfoVoucherManagement)
            {
                return OwnerControl.FindResource(VoucherManagementTemplateKey) as DataTemplate;
            }

            return OwnerControl.FindResource(LauncherInfoTemplateKey) as DataTemplate;
        }
    }
}
