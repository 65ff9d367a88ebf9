/*
 * Turns an InfoFaqCacheFile into error text for display: when the cache holds no products, its
 * StatusCode selects one of three Japanese messages, each followed on a new line by an error code.
 * The converter is one-way, and anything that is not a cache file, or a cache that does hold
 * products, produces an empty string.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Obtato.MessageCenter.Client.Files;
using Obtato.MessageCenter.Client.Model.Launcher;

namespace Obtato.MessageCenter.Client.Controls.Converters
{
    /// <summary>
    /// 差し替えメッセージ変換(テスト)
    /// </summary>
    [ValueConversion(typeof(InfoFaqCacheFile), typeof(string))]
    class ErrorTitleConverter : IValueConverter
    {
        //コンバート
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            
            InfoFaqCacheFile cache = value as InfoFaqCacheFile;
            if(cache != null)
            {
                // An empty or missing product list is what triggers the error text; a cache with
                // at least one product shows no error.
                if (cache.Product == null || cache.Product.Count == 0)
                {
                    StringBuilder sb = new StringBuilder();
                    // -200 maps to the connection-failure text, -100 to the timeout text, and
                    // every other status, including 0, to the unknown-error text.
                    switch(cache.StatusCode)
                    {
                        case -200:
                            sb.AppendLine("情報配信サーバーへの接続に失敗しました。");
                            sb.Append("（エラーコード：1602-03）");
                            break;
                        case -100:
                            sb.AppendLine("タイムアウトエラーが発生したため、接続を中断しました。");
                            sb.Append("（エラーコード：1602-02）");
                            break;
                        default:
                            sb.AppendLine("不明なエラーが発生しました。");
                            sb.Append("（エラーコード：1602-04）");
                            break;
                    }
                    return sb.ToString();
                }
            }

            // Empty rather than null, so a bound text target simply shows nothing.
            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
