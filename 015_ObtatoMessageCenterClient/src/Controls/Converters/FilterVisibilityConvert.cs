/*
 * Multi-binding converter that decides whether an element is shown from the current filter and the
 * unread-only flag. The element is visible under the All filter, visible under Unread only while
 * the flag is true, and collapsed otherwise.
 */
using System;
using System.Linq;
using System.Windows.Data;
using Obtato.MessageCenter.Client.Model;

namespace Obtato.MessageCenter.Client.Controls.Converters
{
    /// <summary>
    /// 検索条件の値を元に、表示するかしないかを決めるコンバーター
    /// </summary>
    class FilterVisibilityConvert : IMultiValueConverter
    {
        /// <summary>
        /// バインディングされた値を変換する。<br />
        /// values(bindingで指定した順に引き渡される) :<br />
        /// [0]⇒検索条件を表す値 : FilterType<br />
        /// [1]⇒条件の対象（未参照のみ） : bool<br />
        /// [2]⇒スレッド一覧 : ObservableCollection[MessageThreadItem]<br />
        /// </summary>
        /// <param name="values"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter">ConverterParameterよりの引数</param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // パラメータが異なる場合は、エラーで終了
            if (values.Length != 3)
            {
                // The binding must supply exactly three values; any other count collapses the
                // element rather than throwing.
                return System.Windows.Visibility.Collapsed;
            }

            // The as-casts turn a value of the wrong type, or WPF's unset placeholder before a
            // binding resolves, into null.
            FilterType? filterType = values[0] as FilterType?;
            bool? onlyNoRead = values[1] as bool?;
            var threads = values[2]; // スレッド一覧をリストとして取得

            // nullだとエラー
            if (filterType == null || onlyNoRead == null)
            {
                // Both the filter and the flag must be present even for All, so an unresolved flag
                // hides the element under every filter.
                return System.Windows.Visibility.Collapsed;
            }

            // All(全件)ならあたりまえに表示
            if (filterType == FilterType.All)
            {
                return System.Windows.Visibility.Visible;
            }
            else
            {
                // 未読で、条件がTrueなら表示
                if (filterType == FilterType.Unread && onlyNoRead == true)
                {
                    // Example: Unread with the flag true gives Visible. Unread with the flag
                    // false, or any filter other than All or Unread, gives Collapsed.
                    return System.Windows.Visibility.Visible;
                }
            }

            return System.Windows.Visibility.Collapsed;
        }



        /// <summary>
        /// 値を変換する。何もしない。
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetTypes"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
