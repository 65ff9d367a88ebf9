/*
 * Applies the same visibility rule as the three-value filter converter, with a fourth value that
 * overrides it. When that value is false the element is always visible, whatever the filter and
 * flag.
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
    class InfoBarFilterVisibilityConvert : IMultiValueConverter
    {
        /// <summary>
        /// バインディングされた値を変換する。<br />
        /// values(bindingで指定した順に引き渡される) :<br />
        /// [0]⇒検索条件を表す値 : FilterType<br />
        /// [1]⇒条件の対象（未参照のみ） : bool<br />
        /// [2]⇒スレッド一覧 : ObservableCollection[MessageThreadItem]<br />
        /// [3]⇒公開ワークグループかどうか : bool<br />
        /// targettypeは使用しない。
        /// </summary>
        /// <param name="values"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // パラメータが異なる場合は、エラーで終了
            if (values.Length != 4)
            {
                // Exactly four values are required; any other count collapses the element.
                return System.Windows.Visibility.Collapsed;
            }

            FilterType? filterType = values[0] as FilterType?;
            bool? onlyNoRead = values[1] as bool?;
            var threads = values[2]; // スレッド一覧をリストとして取得
            // A missing or non-bool fourth value becomes null and is treated like true, so the
            // filter rule decides.
            bool? isPublic = values[3] as bool?;

            // 非公開ワークグループならあたりまえに表示
            if (isPublic == false)
            {
                // This check comes before the null checks, so a false fourth value shows the
                // element even while the filter or flag is unresolved.
                return System.Windows.Visibility.Visible;
            }

            // nullだとエラー
            if (filterType == null || onlyNoRead == null)
            {
                return System.Windows.Visibility.Collapsed;
            }

            // All(全件)ならあたりまえに表示
            if (filterType == FilterType.All)
            {
                // Under All the element is shown regardless of the flag's value, as long as the
                // flag is non-null.
                return System.Windows.Visibility.Visible;
            }
            else
            {
                // 未読で、条件がTrueなら表示
                if (filterType == FilterType.Unread && onlyNoRead == true)
                {
                    return System.Windows.Visibility.Visible;
                }
            }

            // Example: values (Unread, false, threads, true) end here as Collapsed, while (Unread,
            // true, threads, null) return Visible above.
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
