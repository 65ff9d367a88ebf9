/*
 * WPF value converter that shows an element only when a ProductTabData's items include at least
 * one product at generation 17 or above whose product information is flagged IsKaikeiAE. Any other
 * input, or a tab whose Items or ProductInformationDictionary is null, gives Collapsed, and the
 * conversion is one-way since ConvertBack returns null.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Obtato.MessageCenter.Client.Model.Launcher;

namespace Obtato.MessageCenter.Client.Controls.Converters
{
    /// <summary>
    /// 勘定奉行シリーズAE（ST7以降）VisiblityConverter
    /// ST7以降がひとつでもあった場合、Visible
    /// </summary>
    [ValueConversion(typeof(Client.ProductTabData), typeof(Visibility))]
    class AEServiceVisibilityConverter : DependencyObject, IValueConverter
    {
        //コンバート
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is ProductTabData == false)
            {
                return Visibility.Collapsed;
            }
            
            ProductTabData ptd = (ProductTabData)value;

            var it = ptd.Items;

            var ppinfo = ptd.ProductInformationDictionary;

            // Both collections are needed for the lookup below, so missing data hides the element
            // instead of being dereferenced.
            if (it == null || ppinfo == null)
            {
                return Visibility.Collapsed;
            }

            //ST7以降
            var isAE = it.ToList().Exists(i => (int)i.Generation >= 17 && ppinfo[i.Code].IsKaikeiAE);

            // isAE is true as soon as one item has a Generation of 17 or more and its Code's entry
            // in ProductInformationDictionary has IsKaikeiAE set; because && short-circuits, the
            // dictionary is only consulted for items that pass the generation test.
            return isAE ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
