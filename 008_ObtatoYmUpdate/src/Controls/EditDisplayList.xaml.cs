/*
 * Code-behind for a list of EditableDisplayModuleInfo items whose visibility the user toggles. On
 * load the first item is selected and the list focused. Space on a focused item flips its
 * IsVisible, and pressing an item's check box first makes that item the list's selection. Items
 * exposes the inner list's items, or null before the list exists.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Obtato.IxroTo.BizLogic.OnlineUpdate;
using Obtato.IxroTo.Log;
using Obtato.YmUtil;

namespace Obtato.YmUpdate.Controls
{
    public partial class EditDisplayList : UserControl
    {
        public EditDisplayList()
        {
            this.InitializeComponent();
        }

        public ItemCollection Items
        {
            get
            {
                if (this.list == null || this.list.Items == null)
                {
                    return null;
                }

                return this.list.Items;
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            this.SelectFirst();
            this.list.Focus();
        }

        private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only Space is handled and other keys pass through; any exception while toggling
            // marks the event handled instead of propagating it.
            try
            {
                if (e.Key == Key.Space)
                {
                    // Focus must be on a list row; Space with focus elsewhere does nothing.
                    var item = Keyboard.FocusedElement as ListBoxItem;
                    if (item == null)
                    {
                        return;
                    }

                    var module = item.DataContext as EditableDisplayModuleInfo;
                    if (module != null)
                    {
                        module.IsVisible = !module.IsVisible;
                    }
                }
            }
            catch
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Runs in the preview phase, before the check box handles the press, so the clicked row
        /// becomes the list's selection.
        /// </summary>
        private void CheckBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            var checkbox = sender as CheckBox;
            if (checkbox == null)
            {
                return;
            }

            var module = checkbox.DataContext as EditableDisplayModuleInfo;
            if (module == null)
            {
                return;
            }

            this.list.SelectedItem = module;
        }

        /// <summary>
        /// Does nothing on an empty list.
        /// </summary>
        public void SelectFirst()
        {
            if (this.list.Items.Count > 0)
            {
                this.list.SelectedIndex = 0;
            }
        }
    }
}
