/*
 * A selector that shows products as a strip of tabs, with commands that scroll the strip sideways.
 * Every item container is a ProductSelectorItem, and the selector subscribes to each container's
 * Selected event when it creates it. When an item reports itself selected, every other container
 * is deselected and SelectedIndex is moved to that item, so at most one tab stays selected. The
 * scroll commands take the ScrollViewer to move as their parameter.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Obtato.MessageCenter.Client.Controls.ProductSelectTab
{
    /// <summary>
    /// ProductSelector.xaml の相互作用ロジック
    /// </summary>
    [StyleTypedPropertyAttribute(Property = "ItemContainerStyle", StyleTargetType = typeof(ProductSelectorItem))]
    public partial class ProductSelector : Selector
    {
        public ProductSelector()
        {
            InitializeComponent();
            InitializeCommands();
        }

        /// <summary>
        /// Height of the tab buttons, 45 unless set.
        /// </summary>
        public static DependencyProperty ButtonHeightProperty = DependencyProperty.Register(
            "ButtonHeight", typeof(double), typeof(ProductSelector), new PropertyMetadata(45.0)
            );

        public double ButtonHeight
        {
            get
            {
                return (double)GetValue(ButtonHeightProperty);
            }
            set
            {
                SetValue(ButtonHeightProperty, value);
            }
        }

        /// <summary>
        /// Both scroll commands are created in the constructor and expect the target ScrollViewer
        /// as their command parameter.
        /// </summary>
        public DelegateCommand<object> LeftScrollCommand { get; private set; }
        public DelegateCommand<object> RightScrollCommand { get; private set; }

        protected override DependencyObject GetContainerForItemOverride()
        {
            var item = new ProductSelectorItem();
            // The subscription is what ties a tab's own selection to the selector's SelectedIndex.
            item.Selected += ProductSelectorItem_Selected;
            return item;
        }

        /// <summary>
        /// Scans every item's container to find the index of the one that raised Selected and to
        /// clear IsSelected on the rest; for example, clicking the third tab while the first is
        /// selected clears the first and sets SelectedIndex to 2. If the sender is not found,
        /// SelectedIndex becomes -1.
        /// </summary>
        private void ProductSelectorItem_Selected(object sender, RoutedEventArgs e)
        {
            int selectedIndex = -1;
            for (int i = 0; i < Items.Count; i++)
            {
                ProductSelectorItem item = this.ItemContainerGenerator.ContainerFromItem(Items[i]) as ProductSelectorItem;
                if (item == sender)
                {
                    selectedIndex = i;
                }
                if (item != null && item != sender && item.IsSelected)
                {
                    item.IsSelected = false;
                }
            }
            SelectedIndex = selectedIndex;
        }

        private void InitializeCommands()
        {
            LeftScrollCommand = new DelegateCommand<object>(LeftScrollCommand_Execute);
            RightScrollCommand = new DelegateCommand<object>(RightScrollCommand_Execute);
        }

        private void LeftScrollCommand_Execute(object target)
        {
            var scroller = target as ScrollViewer;
            // Any parameter that is not a ScrollViewer, including null, is ignored.
            if (scroller == null)
            {
                return;
            }

            scroller.LineLeft();
        }

        private void RightScrollCommand_Execute(object target)
        {
            var scroller = target as ScrollViewer;
            if (scroller == null)
            {
                return;
            }

            scroller.LineRight();
        }
    }
}
