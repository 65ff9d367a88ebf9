/*
 * Drives the search box in the sign-in bar: getting keyboard focus, typing or pressing keys opens
 * a suggestion popup against the box, and Down, Page Down or Tab moves focus into the suggestion
 * list. Enter, or a click on a suggestion, runs the view model's search command, closes the popup
 * and moves focus away from the box. The popup closes when keyboard focus leaves both the box and
 * the list. While a popup is open, a mask over the settings button is shown. OpenPopup and
 * ClosePopup are the only places that change the popup's open state.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Reflection;
using Obtato.MessageCenter.Client.Log;
using Obtato.MessageCenter.Client.Properties;

namespace Obtato.MessageCenter.Client.Controls
{
    /// <summary>
    /// LoginInfoBarView.xaml の相互作用ロジック
    /// </summary>
    public partial class LoginInfoBarView : Grid
    {
        public LoginInfoBarView()
        {
            this.InitializeComponent();

            // The popups switch to Left placement only when the system menu drop alignment is true
            // and SystemParameters has a private static field named _menuDropAlignment; otherwise
            // the placement set in the markup stays.
            FieldInfo fieldInfo = typeof(SystemParameters).GetField("_menuDropAlignment", BindingFlags.NonPublic | BindingFlags.Static);
            if (SystemParameters.MenuDropAlignment && fieldInfo != null)
            {
                this.searchPopup.Placement = PlacementMode.Left;
                this.ShowLoginTogglePopup.Placement = PlacementMode.Left;
            }
        }

        private void Popup_Opened(object sender, EventArgs e)
        {
            // The mask stays visible until Popup_Closed hides it again.
            this.configButtonMask.Visibility = Visibility.Visible;
        }
        private void Popup_Closed(object sender, EventArgs e)
        {
            this.configButtonMask.Visibility = Visibility.Hidden;

            // After a popup closes, the nearest enclosing Window is asked to update its layout; if
            // the control is not inside a window, nothing more happens.
            var window = this.FindAncestor<Window>();
            if (window != null)
            {
                window.UpdateLayout();
            }
        }

        /// <summary>
        /// Walks up the visual tree from this control's parent and returns the first element of
        /// type T, or null once the root is passed without a match; the control itself is never
        /// returned.
        /// </summary>
        private T FindAncestor<T>() where T : DependencyObject
        {
            T ret = default(T);

            DependencyObject item = this;
            do
            {
                item = VisualTreeHelper.GetParent(item);
                ret = item as T;
            }
            while (ret == null && item != null);

            return ret;
        }


        internal void FocusOnSearchBox()
        {
            // Focusing the box also raises its GotKeyboardFocus handler, which opens the popup as
            // well; OpenPopup returns early when it is already open.
            this.searchBox.Focus();
            this.OpenPopup();
        }

        internal void ExitFocusFromSearchBox()
        {
            this.ClosePopup();
            this.focusEscape.Focus();
        }

        private void searchBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            this.OpenPopup();
        }

        private void searchBox_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Focus moving into the popup, for example onto a suggestion, must not close it, or
            // keyboard navigation of the list would stop working.
            if (this.searchPopup.IsKeyboardFocusWithin)
            {
                return;
            }

            // ポップアップメニューにキーボードフォーカスが取られていたら何もしない
            ContextMenu contextMenu = Keyboard.FocusedElement as ContextMenu;
            // Only a context menu opened on this same box counts; a context menu belonging to any
            // other element still lets the popup close.
            if (contextMenu != null && contextMenu.PlacementTarget == sender)
            {
                return;
            }

            this.ClosePopup();
        }

        private void OpenPopup()
        {
            if (this.searchPopup.IsOpen)
            {
                return;
            }

            // The target is set on every open so the popup is always positioned against the search
            // box.
            this.searchPopup.PlacementTarget = this.searchBox;
            this.searchPopup.IsOpen = true;
        }

        private void ClosePopup()
        {
            this.searchPopup.IsOpen = false;
        }

        private void searchBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            this.OpenPopup();
        }

        private void searchBox_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Tab:
                    // Tab is marked handled so normal tab navigation does not move focus past the
                    // popup; focus goes to the first suggestion instead.
                    this.FocusFirstItemOnPopup();
                    e.Handled = true;
                    break;

                case Key.Enter:
                    this.DoSearch();
                    break;
            }
        }

        private void searchBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                // Down and Page Down are caught in the preview phase and marked handled, so the
                // text box never acts on them and focus moves into the list.
                case Key.Down:
                case Key.Next:
                    this.FocusFirstItemOnPopup();
                    e.Handled = true;
                    break;
            }
        }

        private void FocusFirstItemOnPopup()
        {
            this.OpenPopup();
            this.searchList.Focus();
            // Focusing the list lands on the list itself; the Next traversal then steps from there
            // to its first item.
            this.searchList.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
        }

        private void searchList_LostFocus(object sender, RoutedEventArgs e)
        {
            // LostFocus bubbles, so this runs when focus leaves the list or any of its items, and
            // the selection is cleared each time.
            this.searchList.SelectedItem = null;
        }

        private void searchPopup_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                // Navigation and modifier keys pass through untouched so they keep working inside
                // the list and can be combined with other keys.
                case Key.Tab:
                case Key.Up:
                case Key.Down:
                case Key.LeftShift:
                case Key.RightShift:
                case Key.LeftCtrl:
                case Key.RightCtrl:
                case Key.LeftAlt:
                case Key.RightAlt:
                case Key.OemBackTab:
                    //処理しない
                    break;

                case Key.Escape:
                    this.ExitFocusFromSearchBox();
                    break;

                case Key.Enter:
                    this.DoSearch();
                    break;

                default:
                    //検索ボックスに戻す
                    this.searchBox.Focus();
                    break;
            }
        }

        private void ListViewItem_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            (sender as ListViewItem).IsSelected = true;

            // The clicked item is selected first so it is the list's selection when the search
            // runs.
            this.DoSearch();
        }

        private void DoSearch()
        {
            // Requires DataContext to be an InformationWindowViewModel; once the command has run,
            // the popup closes and focus leaves the box.
            var viewModel = this.DataContext as InformationWindowViewModel;
            viewModel.SearchCommand.Execute();
            this.ExitFocusFromSearchBox();
        }

        private void TextBlock_MouseUp(object sender, MouseButtonEventArgs e)
        {
            this.ClosePopup();
        }

        private void searchPopup_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // A suggestion is recognised by its DataContext being a SearchCandidate; focus moving
            // to any other ListBoxItem still closes the popup.
            var item = e.NewFocus as ListBoxItem;
            if (item != null && item.DataContext is SearchCandidate)
            {
                // リストの選択肢にフォーカスが移動した場合
                // ポップアップを閉じない
                return;
            }
            if (e.NewFocus == this.searchBox)
            {
                // テキスト入力欄にフォーカスが移動した場合
                // ポップアップを閉じない
                return;
            }

            this.ClosePopup();
        }
    }
}
