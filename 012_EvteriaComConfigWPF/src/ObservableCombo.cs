/*
 * A list of items that also remembers one selected item, so a ComboBox can bind both its items and
 * its selection to the same object. Setting either SelectedIndex or SelectedItem stores the item,
 * raises the internal OnSelectedItemChanged event and raises PropertyChanged for both properties,
 * keeping both bindings in step. The index is never stored; it is always worked out from the
 * stored item.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Evteria.ComConfig.WPF
{
    /// <summary>
    /// This helper class is needed as the Items Source of the ComboBox must implement ICollection,
    /// instead of an array (like enum.getValues() ).
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class ObservableCombo<T> : ObservableCollection<T>, INotifyPropertyChanged
    {
        /// <summary>
        /// Raised when selected item is changed, by user or programmatically.
        /// </summary>
        internal event EventHandler OnSelectedItemChanged;

        private T selectedItem;

        /// <summary>
        /// Selects the item at the given index (zero base).
        /// Sets SelectedItem property accordingly.
        /// <param name="value">Zero base index</param>
        /// <remarks>Grater than zero</remarks>
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                // Gives -1 when the stored item is not in the list, for example before anything
                // has been selected.
                return this.Items.IndexOf(selectedItem);
            }

            set
            {
                // Only the upper bound is checked here: with two items, a value of 2 throws.
                if (value >= this.Count)
                {
                    throw new System.ArgumentOutOfRangeException("SelectedIndex");
                }
                else
                {
                    // The field is set directly, so the event and both notifications below are
                    // raised once each.
                    this.selectedItem = this.Items[value];
                    if (this.OnSelectedItemChanged != null)
                    {
                        OnSelectedItemChanged(this, null);
                    }
                    this.OnPropertyChanged("SelectedIndex");
                    this.OnPropertyChanged("SelectedItem");
                }
            }
        }

        /// <summary>
        /// Selected item of the ComboBox.
        /// Sets SelectedIndex property accordingly.
        /// </summary>
        public T SelectedItem
        {
            get
            {
                return this.selectedItem;
            }

            set
            {
                // There is no equality check and no check that the value is in the list, so
                // assigning the current item still notifies, and an item not in the list makes
                // SelectedIndex read -1.
                this.selectedItem = value;
                if (OnSelectedItemChanged != null)
                {
                    OnSelectedItemChanged(this, null);
                }
                this.OnPropertyChanged("SelectedIndex");
                this.OnPropertyChanged("SelectedItem");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            // Copying the handler to a local means an unsubscribe between the null check and the
            // call cannot lead to a null invocation.
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
