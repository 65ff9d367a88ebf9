/*
 * Gives the untyped selector a typed view of the same stored item.
 */
namespace Obtato.MessageCenter.Client.ViewModel.Selector
{
    /// <summary>
    /// 型付きの項目の選択
    /// </summary>
    public class ItemsSelector<T> : ItemsSelector where T : class
    {
        /// <summary>
        /// 選択中の項目
        /// </summary>
        public new T SelectedItem
        {
            // The "as" cast returns null when the stored item is not a T, for example one set
            // through the base class.
            get { return base.SelectedItem as T; }
            set { base.SelectedItem = value; }
        }
    }
}
