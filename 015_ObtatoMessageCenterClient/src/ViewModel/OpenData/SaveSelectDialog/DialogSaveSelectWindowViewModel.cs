/*
 * Holds the list of save points, the caption and the chosen row for the save-point selection
 * dialog.
 */
namespace Obtato.MessageCenter.Client.ViewModel.OpenData.SaveSelectDialog
{
    using System.Collections.Generic;
    using Obtato.Drive.OLRenkei.Interface.DTO;

    /// <summary>
    /// 一時保存した時点の選択ダイアログ
    /// </summary>
    public class DialogSaveSelectWindowViewModel : ViewModelBase
    {
        /// <summary>
        /// Stores the list as given, without copying it; a null list stays null.
        /// </summary>
        public DialogSaveSelectWindowViewModel(List<ChoiceList> items, string caption)
        {
            this.Items = items;
            this.Caption = caption;
        }

        public List<ChoiceList> Items { get; private set; }

        public string Caption { get; private set; }

        /// <summary>
        /// 選択した行
        /// </summary>
        public ChoiceList SelectedItem { get; set; }
    }
}
