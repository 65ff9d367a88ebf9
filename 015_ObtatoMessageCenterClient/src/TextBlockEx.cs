/*
 * Lets a TextBlock take a prebuilt Inline through an attached property. Each time the value
 * changes, the TextBlock's inlines are replaced with the new one.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Obtato.MessageCenter.Client
{
    /// <summary>
    /// テキストブロックExtensionの実装
    /// </summary>
    public static class TextBlockEx
    {
        /// <summary>
        /// フォーマットテキスト
        /// </summary>
        public static readonly DependencyProperty FormattedTextProperty =
            DependencyProperty.RegisterAttached("FormattedText", typeof(Inline), typeof(TextBlockEx), new PropertyMetadata(null, OnFormattedTextChanged));

        /// <summary>
        /// フォーマットテキスト取得
        /// </summary>
        /// <param name="obj">DependencyObject</param>
        /// <returns>フォーマットテキスト</returns>
        public static Inline GetFormattedText(DependencyObject obj)
        {
            // The value is cast straight to Inline; the registered default is null.
            return (Inline)obj.GetValue(FormattedTextProperty);
        }
       
        /// <summary>
        /// フォマットテキスト設定
        /// </summary>
        /// <param name="obj">DependencyObject</param>
        /// <param name="value">フォーマットテキスト</param>
        public static void SetFormattedText(DependencyObject obj, Inline value)
        {
            obj.SetValue(FormattedTextProperty, value);
        }

        /// <summary>
        /// フォーマットテキスト変更時
        /// </summary>
        /// <param name="o">DependencyObject</param>
        /// <param name="e">DependencyPropertyChangedEventArgs</param>
        private static void OnFormattedTextChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            // Setting the property on anything other than a TextBlock is silently ignored.
            TextBlock txt = o as TextBlock;
            if (null == txt)
                return;

            // The old content is cleared first, so the TextBlock never shows both the old and the
            // new inline. Setting null leaves it empty.
            txt.Inlines.Clear();

            // Only a non-null value is added, so clearing the property leaves the block blank
            // instead of throwing.
            Inline extended = (Inline)e.NewValue;
            if (null != extended)
                txt.Inlines.Add(extended);
        }
    }
}
