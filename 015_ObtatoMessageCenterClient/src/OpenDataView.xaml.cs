/*
 * Code-behind for the page that opens data files; it takes its view model from the main window and
 * keeps the list's position and focus in step with the user. Both handlers put their work off with
 * a one-shot DispatcherTimer, which gives the list time to lay out after an expander opens or the
 * selection changes. They then scroll the list, and for an expander they also focus the TextBox
 * inside the expanded item.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using System.Windows.Threading;
using System.Windows.Automation.Peers;

namespace Obtato.MessageCenter.Client
{
    /// <summary>
    /// OpenDataView.xaml の相互作用ロジック
    /// </summary>
    public partial class OpenDataView : Page
    {
        public OpenDataView()
        {
            this.InitializeComponent();

            // The main window must be an InformationWindow whose DataContext is an
            // InformationWindowViewModel; otherwise this constructor throws
            // NullReferenceException.
            InformationWindow mw = Application.Current.MainWindow as InformationWindow;

            this.DataContext = (mw.DataContext as InformationWindowViewModel).OpenDataViewModel;
        }

        private void Data_Expanded(object sender, RoutedEventArgs e)
        {
            Action scrolling = () =>
            {
                // Brings the item into view, then scrolls the template's ScrollViewer named
                // "scroll" so that the item's group starts at the top. The offset is the group's Y
                // within its StackPanel: a group 240 units down sets the offset to 240.
                Expander ex = ((Expander)sender);
                object data = ex.DataContext;
                listBox.ScrollIntoView(data);

                ScrollViewer sv = listBox.Template.FindName("scroll", listBox) as ScrollViewer;

                ListBoxItem item = this.listBox.ItemContainerGenerator.ContainerFromItem(data) as ListBoxItem;
                if (null == item) return;

                GroupItem g = App.FindAncestor<GroupItem>(item);
                StackPanel p = App.FindAncestor<StackPanel>(g);

                Point pt = g.TranslatePoint(new Point(0, 0), p);
                sv.ScrollToVerticalOffset(pt.Y);
            };

            Action focusing = () =>
            {
                Expander ex = ((Expander)sender);
                object data = ex.DataContext;

                ListBoxItem item = this.listBox.ItemContainerGenerator.ContainerFromItem(data) as ListBoxItem;
                if (null == item) return;
                TextBox tb = App.FindChild<TextBox>(item);
                if (tb == null) return;


                tb.Focus();
                Keyboard.Focus(tb); 
            };


            DispatcherTimer dt = new DispatcherTimer();
            dt.Interval = new TimeSpan(0, 0, 0, 0, 300);
            dt.Tick += (s, ea) =>
            {
                dt.Stop();
                // Invoke is synchronous, so scrolling finishes before focusing starts; the timer
                // stops on its first tick, so each expansion acts once, 300 ms later.
                this.Dispatcher.Invoke(scrolling,DispatcherPriority.ApplicationIdle, null);
                this.Dispatcher.Invoke(focusing, DispatcherPriority.Normal, null);
            };

            dt.Start();
        }

        private void listBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Action scrolling = () =>
            {
                ListBox l = ((ListBox)sender);
                object item = l.SelectedItem;
                if (item != null)
                {
                    listBox.ScrollIntoView(item);
                }
            };

            DispatcherTimer dt = new DispatcherTimer();
            // Every selection change starts its own timer. The item scrolled to is the one
            // selected when the timer fires a second later, and nothing happens if nothing is
            // selected by then.
            dt.Interval = new TimeSpan(0, 0, 0, 0, 1000);
            dt.Tick += (s, ea) =>
            {
                dt.Stop();
                this.Dispatcher.Invoke(scrolling, DispatcherPriority.ApplicationIdle, null);
            };

            dt.Start();
        }
    }
}
