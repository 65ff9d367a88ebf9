/*
 * Decides whether a text fits the last column of a grid and, when it does not, makes the bound
 * TextBlock wrap to two lines with an ellipsis. The multi-binding must supply the TextBlock, the
 * text and the Grid in that order. The text is measured with the TextBlock's own font settings.
 * The converter changes the TextBlock's layout properties directly as a side effect, and the
 * string it returns is the same text in both cases.
 */
using System;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace Obtato.MessageCenter.Client
{
    /// <summary>
    /// 列幅に収まらないテキストを折り返して表示するコンバータ
    /// </summary>
    class TextWrapConverter : IMultiValueConverter
    {
        /// <summary>
        /// クラスのインスタンスを初期化します。
        /// </summary>
        public TextWrapConverter()
        {
        }

        /// <summary>
        /// 指定した Binding に指定した順序で値を使用して出力値を作成します。
        /// </summary>
        /// <param name="values">Array 内の値の順序で解釈される元の Binding によって生成された値の配列</param>
        /// <param name="targetType">MultiBinding を通じてバインドしているプロパティのタイプ</param>
        /// <param name="parameter">Convert に渡される使用する変換子パラメータ</param>
        /// <param name="culture">バインド内のバインドターゲットのプロパティに設定される値の文化</param>
        /// <returns>
        /// 表示するテキスト。値が揃っていない場合は空文字列を返します。
        /// </returns>
        public object Convert(object[] values, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Any other number of bindings gives an empty string, so a misconfigured binding shows
            // nothing.
            if (values.Length != 3)
            {
                return string.Empty;
            }
            TextBlock textBlock = values[0] as TextBlock;
            string text = values[1] as string;
            Grid grid = values[2] as Grid;
            // The slots are read by position: 0 is the TextBlock, 1 is the text, 2 is the Grid. A
            // missing or wrongly typed slot also gives an empty string.
            if (null == textBlock || null == text || null == grid)
            {
                return string.Empty;
            }

            // The text is measured with the binding's culture and the TextBlock's own typeface,
            // size and brush, so the width matches what would be drawn.
            FormattedText ft = new FormattedText(
                text,
                culture,
                textBlock.FlowDirection,
                new Typeface(textBlock.FontFamily, textBlock.FontStyle, textBlock.FontWeight, textBlock.FontStretch),
                textBlock.FontSize,
                textBlock.Foreground);


            double colWidth;
            int numCols = grid.ColumnDefinitions.Count;
            if (numCols > 0)
            {
                // Only the last column is used as the limit. A grid with no column definitions
                // falls back to its whole width.
                colWidth = grid.ColumnDefinitions[numCols - 1].ActualWidth;
            }
            else
            {
                colWidth = (double)grid.ActualWidth;
            }

            // Example: text 180 wide in a column 120 wide is capped at 120 wide and two lines, and
            // the height measured under that cap becomes the block's height.
            if (ft.Width > colWidth)
            {
                ft.MaxTextWidth = colWidth;
                ft.MaxLineCount = 2;
                // Height is read after the width and line limits are set, so it reflects at most
                // two wrapped lines.
                ft.MaxTextHeight = ft.Height;

                // These settings are made on the TextBlock itself and are not undone when a later,
                // shorter text fits.
                textBlock.Height = ft.Height;
                textBlock.TextWrapping = System.Windows.TextWrapping.Wrap;
                textBlock.TextTrimming = System.Windows.TextTrimming.CharacterEllipsis;

                return ft.Text;
            }

            // Text that fits is returned unchanged, and the TextBlock keeps whatever layout it
            // already had.
            return text;
        }

        /// <summary>
        /// バインド ターゲットの値をソースの値に変換します。
        /// 実装しなかったので、nullを返します。
        /// </summary>
        /// <param name="value">
        /// バインド ターゲットによって生成された値。
        /// </param>
        /// <param name="targetTypes">source オブジェクトに戻されている type 配列の値、たとえば、string、
        /// int、および DateTime 値。配列の長さは、値へのバインドの数と同じでなければなりません
        /// </param>
        /// <param name="parameter">
        /// Convert メソッドに伝えられ、変換子で使用されるオプションのパラメータ。
        /// </param>
        /// <param name="culture">
        /// 変換で使用するカルチャ。
        /// </param>
        /// <returns>null</returns>
        public object[] ConvertBack(object value, System.Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only one-way bindings are supported; nothing is converted back.
            return null;
        }
    }
}
