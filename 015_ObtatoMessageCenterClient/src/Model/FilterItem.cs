/*
 * Supplies the fixed choices for filtering the message list, each FilterItem pairing an ID and a
 * display caption with a FilterType.
 */
using System;
using System.Collections.ObjectModel;

namespace Obtato.MessageCenter.Client.Model
{
    /// <summary>
    /// フィルタリング項目のリストをもつクラスです
    /// </summary>
    public class FilterItemModel
    {
        /// <summary>
        /// フィルタリング項目のリスト
        /// </summary>
        public ObservableCollection<FilterItem> FilterItemList { get; private set; }

        /// <summary>
        /// コンストラクタです
        /// </summary>
        public FilterItemModel() 
        {
            // Two entries are created in this order: ID 0 with FilterType.All and ID 1 with
            // FilterType.Unread. ObservableCollection lets a bound list control see any later
            // change.
            FilterItemList = new ObservableCollection<FilterItem>()
            { 
                new FilterItem() { ID = 0, Caption = "全て表示", Type = FilterType.All },
                new FilterItem() { ID = 1, Caption = "未読のみ", Type = FilterType.Unread }
            };
        }
    }

    /// <summary>
    /// フィルタリング項目の情報をもつクラスです
    /// </summary>
    public class FilterItem
    {
        /// <summary>
        /// IDを取得または設定します
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// 名称を取得または設定します
        /// </summary>
        public string Caption { get; set; }

        /// <summary>
        /// フィルタリングの種類を取得または設定します
        /// </summary>
        public FilterType Type { get; set; }
    }
}
