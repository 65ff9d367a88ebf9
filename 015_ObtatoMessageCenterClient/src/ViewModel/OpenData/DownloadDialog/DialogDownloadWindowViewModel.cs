/*
 * Holds the choices, caption and chosen row for the download-selection dialog.
 */
namespace Obtato.MessageCenter.Client.ViewModel.OpenData.DownloadDialog
{
    using System.Collections.Generic;
    using Obtato.Drive.OLRenkei.Interface.DTO;

    /// <summary>
    /// ダウンロードするデータ（反映データ・過去データ）の選択ダイアログ
    /// </summary>
    public class DialogDownloadWindowViewModel : ViewModelBase
    {
        /// <summary>
        /// The list is stored as given, without a copy, so a null list stays null.
        /// </summary>
        public DialogDownloadWindowViewModel(List<ChoiceList> items, string caption)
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
