/*
 * A user control whose close button raises a bubbling Close routed event, so an ancestor can hide
 * it, and whose scroll viewer jumps back to the top whenever its data context changes. It also
 * registers Next and Prev as bubbling routed events owned by this control.
 */
using System.Windows;
using System.Windows.Controls;

namespace Obtato.MessageCenter.Client.View.Home.Controls
{
    /// <summary>
    /// DetailInformation.xaml の相互作用ロジック
    /// </summary>
    public partial class DetailInformation : UserControl
    {
        public DetailInformation()
        {
            this.InitializeComponent();
        }

        #region CloseEvent

        /// <summary>
        /// Because the event bubbles, any ancestor can handle Close through the routed event alone,
        /// without a reference to this control.
        /// </summary>
        public static readonly RoutedEvent CloseEvent = EventManager.RegisterRoutedEvent("Close", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(DetailInformation));

        public event RoutedEventHandler Close
        {
            add { AddHandler(CloseEvent, value); }
            remove { RemoveHandler(CloseEvent, value); }
        }

        private void RaiseCloseEvent()
        {
            RoutedEventArgs args = new RoutedEventArgs(CloseEvent);
            RaiseEvent(args);
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.RaiseCloseEvent();
        }

        #endregion

        /// <summary>
        /// A new data context means new content, so the view starts at the top instead of keeping
        /// the previous item's scroll offset.
        /// </summary>
        private void ScrollViewer_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            (sender as ScrollViewer).ScrollToTop();
        }


        public static readonly RoutedEvent NextEvent = EventManager.RegisterRoutedEvent("Next", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(DetailInformation));
        public static readonly RoutedEvent PrevEvent = EventManager.RegisterRoutedEvent("Prev", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(DetailInformation));


    }
}
