/*
 * Holds one untyped selected item and announces every change to it.
 */
namespace Obtato.MessageCenter.Client.ViewModel.Selector
{
    /// <summary>
    /// 項目の選択
    /// </summary>
    public class ItemsSelector : ViewModelBase
    {
        private object selectedItem;

        /// <summary>
        /// 選択中の項目
        /// </summary>
        public object SelectedItem
        {
            get { return this.selectedItem; }
            // No equality check, so assigning the same item still raises PropertyChanged.
            set
            {
                this.selectedItem = value;
                this.OnPropertyChanged("SelectedItem");
            }
        }
    }
}
