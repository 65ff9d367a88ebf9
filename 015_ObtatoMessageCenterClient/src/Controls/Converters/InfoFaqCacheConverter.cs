/*
 * Multi-value converter that picks the ObtatoMessage entry of an InfoFaqCacheFile for the product
 * described by a LauncherInfo, expecting the cache first and the launcher info second. Every
 * failure path returns the same shared empty ObtatoMessageCache instance, so bindings receive an
 * object rather than null.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Obtato.MessageCenter.Client.Files;
using Obtato.MessageCenter.Client.Model.Launcher;

namespace Obtato.MessageCenter.Client.Controls.Converters
{
    /// <summary>
    /// 差し替えメッセージ変換
    /// </summary>
    class InfoFaqCacheConverter : IMultiValueConverter
    {
        /// <summary>
        /// お知らせ空文字を返す
        /// </summary>
        private static readonly InfoFaqCacheFile.ProductCache.ObtatoMessageCache Blank = new InfoFaqCacheFile.ProductCache.ObtatoMessageCache();

        //コンバート
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            //パラメータの数がおかしいときは空文字返しで
            if (2 != values.Length)
            {
                return Blank;
            }

            InfoFaqCacheFile cache = values[0] as InfoFaqCacheFile;
            LauncherInfo info = values[1] as LauncherInfo;

            if (cache == null || info == null)
            {
                return Blank;
            }

            //商品一覧が空のときは空文字返し
            if (cache.Product == null || cache.Product.Count == 0)
            {
                return Blank;
            }

            //コードを10で割って比較する
            InfoFaqCacheFile.ProductCache productCache = cache.Product.FirstOrDefault(p => p.Code / 10 == info.Code / 10);

            // productCache is the first product whose code equals info.Code after both are divided
            // by 10, so the last digit is ignored: 1013 and 1010 both give 101. No match, or a
            // match without a message, falls back to Blank.
            if (productCache == null || productCache.ObtatoMessage == null)
            {
                return Blank;
            }
            return productCache.ObtatoMessage;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
