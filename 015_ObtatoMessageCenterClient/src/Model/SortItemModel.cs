/*
 * Supplies the fixed list of five sort choices for data views, each pairing a Japanese caption
 * with a SortType and one shared category caption.
 */
using System;
using System.Collections.ObjectModel;

namespace Obtato.MessageCenter.Client.Model
{
    public class SortItemModel
    {
        public ObservableCollection<SortItem> SortItemList { get; set; }

        public SortItemModel()
        {
            // IDs run 0 to 4 in list order: data name, folder name, data kind, newest update and
            // oldest update; the setter is public, so callers may replace the whole list.
            this.SortItemList = new ObservableCollection<SortItem>()
            { 
                 new SortItem() { ID = 0, Caption="データ名順",Type = SortType.FileName,Category="並び替え" },
                 new SortItem() { ID = 1, Caption="フォルダ名順",Type = SortType.FolderName,Category="並び替え" },
                 new SortItem() { ID = 2, Caption="データ種別順",Type = SortType.FileType,Category="並び替え" },
                 new SortItem() { ID = 3, Caption="更新日が新しい順",Type = SortType.New,Category="並び替え" },
                 new SortItem() { ID = 4, Caption="更新日が古い順",Type = SortType.Old,Category="並び替え" }
             };
        }
    }

    public class SortItem
    {
        /// <summary>
        /// ID
        /// </summary>
        public Int32 ID { get; set; }

        /// <summary>
        /// Caption
        /// </summary>
        public String Caption { get; set; }

        public SortType Type { get; set; }

        public String Category { get; set; }
    }
}
