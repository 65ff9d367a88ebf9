/*
 * A tab in the product strip that tracks its own selected state and announces changes as bubbling
 * Selected and Unselected routed events. Pressing the mouse on the tab sets IsSelected to true.
 * The change callback then raises Selected, which ProductSelector handles to deselect the other
 * tabs. Because the events come only from the change callback, they fire only when the value
 * actually changes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Obtato.MessageCenter.Client.Controls.ProductSelectTab
{
    /// <summary>
    /// ProductSelectorItem.xaml の相互作用ロジック
    /// </summary>
    public partial class ProductSelectorItem : ContentControl
    {
        public ProductSelectorItem()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Raises Selected when the new value is true and Unselected when it is false, with the
        /// item as the event source.
        /// </summary>
        private static void OnIsSelectedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var obj = d as ProductSelectorItem;
            if (obj != null)
            {
                obj.RaiseEvent(new RoutedEventArgs(obj.IsSelected ? SelectedEvent : UnselectedEvent, obj));
            }
        }

        /// <summary>
        /// Reuses Selector's IsSelected property through AddOwner, with its own metadata: default
        /// false and this type's change callback.
        /// </summary>
        public static readonly DependencyProperty IsSelectedProperty = Selector.IsSelectedProperty.AddOwner(
            typeof(ProductSelectorItem),
            new FrameworkPropertyMetadata(false, OnIsSelectedChanged));

        public bool IsSelected
        {
            get
            {
                return (bool)GetValue(IsSelectedProperty);
            }
            set
            {
                SetValue(IsSelectedProperty, value);
            }
        }

        public static readonly RoutedEvent SelectedEvent = EventManager.RegisterRoutedEvent(
            "Selected", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ProductSelectorItem));

        public event RoutedEventHandler Selected
        {
            add
            {
                AddHandler(SelectedEvent, value);
            }
            remove
            {
                RemoveHandler(SelectedEvent, value);
            }
        }

        public static readonly RoutedEvent UnselectedEvent = EventManager.RegisterRoutedEvent(
            "Unselected", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ProductSelectorItem));

        public event RoutedEventHandler Unselected
        {
            add
            {
                AddHandler(UnselectedEvent, value);
            }
            remove
            {
                RemoveHandler(UnselectedEvent, value);
            }
        }

        private void ContentControl_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The preview phase sets the selection before any child inside the tab can handle the
            // press; pressing an already selected tab changes nothing and raises no event.
            IsSelected = true;
        }
    }
}
