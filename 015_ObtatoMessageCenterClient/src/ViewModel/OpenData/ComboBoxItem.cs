namespace Obtato.MessageCenter.Client.ViewModel.OpenData
{
    /// <summary>
    /// コンボボックス用識別子
    /// </summary>
    public class ComboBoxItem
    {
        /// <summary>
        /// ID
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// 項目名
        /// </summary>
        public string Caption { get; set; }
    }
}
