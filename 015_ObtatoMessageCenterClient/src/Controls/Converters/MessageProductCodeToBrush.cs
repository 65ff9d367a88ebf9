/*
 * Maps an integer product code to a Brush for the message display screen. A static constructor
 * fills one shared dictionary of SolidColorBrush objects keyed by string labels, and Convert
 * translates each known code through a switch into one of those keys, so every converter instance
 * and every call hands out the same brush objects. Codes 2 to 8, 13 to 19 and 20 to 23 have their
 * own cases; anything else falls back to the "000" brush. The conversion is one-way.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;


namespace Obtato.MessageCenter.Client.Controls.Converters
{
    /// <summary>
    /// メッセージ表示画面色抽出
    /// </summary>
    [ValueConversion(typeof(int), typeof(Brush))]
    public class MessageProductCodeToBrush : IValueConverter
    {

        /// <summary>
        /// 柄用ブラシ
        /// </summary>
        static Dictionary<string, Brush> ObtatoBrushes;

        /// <summary>
        /// Runs once before first use of the type; since Dictionary.Add throws on a repeated key
        /// each label may appear only once, and a label used in the switch but absent here would
        /// throw KeyNotFoundException at lookup time.
        /// </summary>
        static MessageProductCodeToBrush()
        {

            //１年版
            ObtatoBrushes = new Dictionary<string, Brush>();
            // Entries in this group use FromArgb with full alpha 0xFF, which gives the same opaque
            // colour as FromRgb in the group below.
            ObtatoBrushes.Add("F43", new SolidColorBrush(Color.FromArgb(0xFF, 0x00, 0x86, 0xCD)));
            ObtatoBrushes.Add("180", new SolidColorBrush(Color.FromArgb(0xFF, 0x00, 0x86, 0xCD)));
            ObtatoBrushes.Add("435", new SolidColorBrush(Color.FromArgb(0xFF, 0x06, 0x86, 0xCD)));
            ObtatoBrushes.Add("2561", new SolidColorBrush(Color.FromArgb(0xFF, 0x00, 0x97, 0x40)));
            ObtatoBrushes.Add("2490", new SolidColorBrush(Color.FromArgb(0xFF, 0xEA, 0x61, 0x7C)));
            ObtatoBrushes.Add("274", new SolidColorBrush(Color.FromArgb(0xFF, 0xEA, 0x61, 0x7C)));
            ObtatoBrushes.Add("F131", new SolidColorBrush(Color.FromArgb(0xFF, 0xEA, 0x61, 0x7C)));
            ObtatoBrushes.Add("178", new SolidColorBrush(Color.FromArgb(0xFF, 0x00, 0xB9, 0xEF)));
            ObtatoBrushes.Add("572", new SolidColorBrush(Color.FromArgb(0xFF, 0x22, 0xAC, 0x38)));
            ObtatoBrushes.Add("76", new SolidColorBrush(Color.FromArgb(0xFF, 0xEB, 0x6D, 0x8E)));
            ObtatoBrushes.Add("161", new SolidColorBrush(Color.FromArgb(0xFF, 0xF0, 0x83, 0x00)));

            //２年保存版
            ObtatoBrushes.Add("800", new SolidColorBrush(Color.FromRgb(0x00, 0x86, 0xCD)));
            // Several labels share identical colour values but are separate brush objects, so
            // editing one entry leaves the others unchanged.
            ObtatoBrushes.Add("810", new SolidColorBrush(Color.FromRgb(0x00, 0xB9, 0xEF)));
            ObtatoBrushes.Add("820", new SolidColorBrush(Color.FromRgb(0x7E, 0xCE, 0xF4)));
            ObtatoBrushes.Add("830", new SolidColorBrush(Color.FromRgb(0x6F, 0xBA, 0x2C)));
            ObtatoBrushes.Add("840", new SolidColorBrush(Color.FromRgb(0x00, 0x97, 0x40)));
            ObtatoBrushes.Add("850", new SolidColorBrush(Color.FromRgb(0x00, 0xAC, 0xC1)));
            ObtatoBrushes.Add("860", new SolidColorBrush(Color.FromRgb(0x00, 0x97, 0x40)));
            ObtatoBrushes.Add("880", new SolidColorBrush(Color.FromRgb(0x00, 0x86, 0xCD)));
            ObtatoBrushes.Add("890", new SolidColorBrush(Color.FromRgb(0x00, 0x81, 0xCC)));
            ObtatoBrushes.Add("900", new SolidColorBrush(Color.FromRgb(0x00, 0x81, 0xCC)));
            ObtatoBrushes.Add("910", new SolidColorBrush(Color.FromRgb(0x00, 0x81, 0xCC)));
            // Label "000" serves both code 6 and the default case, so changing it also recolours
            // every unknown code.
            ObtatoBrushes.Add("000", new SolidColorBrush(Color.FromRgb(0x00, 0x5B, 0xAC)));

        }

        /// <summary>
        /// コンバータ。
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The value is unboxed directly, so only a boxed int works; null makes the cast throw
            // NullReferenceException and any other type, such as a long or a string,
            // InvalidCastException.
            int code = (int)value;

            // Every switch branch assigns a dictionary entry, so an int input never leaves brush
            // null.
            Brush brush = null;


            // Each case only selects a dictionary key; e.g. code 17 looks up "572", while code 9
            // or 12, which have no case, reach default and get "000".
            switch (code)
            {
                //２年保存版

                case 2:          //プロ会計２年
                    {
                        // Codes 2 to 8 use the two-year labels, except code 6, which shares the
                        // fallback label "000".
                        brush = ObtatoBrushes["800"];
                        break;
                    }
                case 3:
                    {
                        brush = ObtatoBrushes["810"];
                        break;
                    }
                case 4:
                    {
                        brush = ObtatoBrushes["820"];
                        break;
                    }
                case 5:
                    {
                        brush = ObtatoBrushes["830"];
                        break;
                    }
                case 6:
                    {
                        brush = ObtatoBrushes["000"];
                        break;
                    }
                case 7:
                    {
                        brush = ObtatoBrushes["850"];
                        break;
                    }
                case 8:
                    {
                        brush = ObtatoBrushes["840"];
                        break;
                    }

                //１年版

                case 13:
                    {
                        // Codes 13 to 19 pick labels from the first group set up in the static
                        // constructor.
                        brush = ObtatoBrushes["F43"];
                        break;
                    }
                case 14:
                    {
                        brush = ObtatoBrushes["2561"];
                        break;
                    }
                case 15:
                    {
                        brush = ObtatoBrushes["2490"];
                        break;
                    }
                case 16:
                    {
                        brush = ObtatoBrushes["178"];
                        break;
                    }
                case 17:
                    {
                        brush = ObtatoBrushes["572"];
                        break;
                    }
                case 18:
                    {
                        brush = ObtatoBrushes["76"];
                        break;
                    }
                case 19:
                    {      
                        brush = ObtatoBrushes["161"];
                        break;
                    }

                //AE

                case 20:
                    {
                        // Codes 20 to 23 map to "880", "890", "900" and "910", the last three of
                        // which hold the same colour values.
                        brush = ObtatoBrushes["880"];
                        break;
                    }
                case 21:
                    {
                        brush = ObtatoBrushes["890"];
                        break;
                    }
                case 22:
                    {
                        brush = ObtatoBrushes["900"];
                        break;
                    }
                case 23:
                    {
                        brush = ObtatoBrushes["910"];
                        break;
                    }
                // Negative codes, 0, 1, 9 to 12 and anything above 23 land here.
                default:
                    {
                        brush = ObtatoBrushes["000"];
                        break;
                    }
            }


            return brush;
        }

        /// <summary>
        /// リバースは存在しない
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // No reverse mapping exists, so the converter only supports source-to-target bindings.
            return null;
        }
    }
}
