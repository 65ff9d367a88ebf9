/*
 * Picks which template the linked-product list shows: the product template when the bound
 * collection has at least one entry, and the "no data" template in every other case.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using Obtato.MessageCenter.Client.Model.Launcher;

namespace Obtato.MessageCenter.Client
{
    /// <summary>
    /// 連携商品一覧のコンテンツが設定されているか、起動可能なコンテンツがないかで
    /// 表示するDataTemplateを切り替えます。
    /// </summary>
    class ContentSelector : DataTemplateSelector
    {
        /// <summary>
        /// 連携商品あり
        /// </summary>
        public DataTemplate ProductTemplate { get; set; }
        /// <summary>
        /// データなし（未使用商品のみ）
        /// </summary>
        public DataTemplate UninstalledTemplate { get; set; }

        /// <summary>
        /// 連携商品一覧のデータコンテキストのチェックし、適切なDataTemplateを返します。
        /// </summary>
        /// <param name="item">連携商品一覧ViewModel</param>
        /// <param name="container">DataTemplateが適用されるコントロール</param>
        /// <returns>DataTemplate</returns>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Any item that is not this exact collection type, including null, becomes null here.
            ObservableCollection<LauncherInfo> source = item as ObservableCollection<LauncherInfo>;

            // A null source and an empty collection both end in the else branch, so
            // UninstalledTemplate also covers a missing data context.
            if (null != source && 0 < source.Count)
            {
                return ProductTemplate;
            }
            else
            {
                return UninstalledTemplate;
            }
        }
    }
}
