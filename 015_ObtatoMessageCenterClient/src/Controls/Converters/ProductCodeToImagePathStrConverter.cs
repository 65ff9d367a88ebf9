/*
 * Builds a relative image path for a product's icon in the notice list from its integer product
 * code. Convert accepts only a boxed int and delegates to CodeToImageSourcePath, which decides by
 * the thousands part of the code and, for some ranges, its last digit; Convert then turns the
 * empty string for unknown codes into null. The root folder and every icon path are virtual
 * properties, so a subclass can swap images or the folder without touching the mapping.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;


namespace Obtato.MessageCenter.Client.Controls.Converters
{
    /// <summary>
    /// お知らせ一覧画面のアイコン画像へのパスを作成する
    /// </summary>
    [ValueConversion(typeof(int), typeof(string))]
    public class ProductCodeToImagePathStrConverter : DependencyObject, IValueConverter
    {
        /// <summary>
        /// 画像パスルート部分
        /// </summary>
        protected virtual string imageRoot { get { return "../../images/"; } }
        

        /// <summary>
        /// 会計画像
        /// </summary>
        protected virtual string KaikeiImagePath
        {
            // Each path is imageRoot plus a file name, recomputed on every read, so overriding
            // imageRoot alone relocates all icons.
            get { return imageRoot + "icon_dt_kaikei.png"; }
        }

        /// <summary>
        /// 給与画像
        /// </summary>
        protected virtual string KyuyoImagePath
        {
            get { return imageRoot + "icon_dt_kyuyo.png"; }
        }


        /// <summary>
        /// 販売画像
        /// </summary>
        protected virtual string HanbaiImagePath
        {
            get { return imageRoot + "icon_dt_hanbai.png"; }
        }

        /// <summary>
        /// 青色画像
        /// </summary>
        protected virtual string AoiroImagePath
        {
            get { return imageRoot + "icon_dt_aoiro.png"; }
        }

        /// <summary>
        /// 計算システム
        /// </summary>
        protected virtual string KeisanImagePath
        {
            get { return imageRoot + "icon_dt_kyuyokeisan.png"; }
        }

        /// <summary>
        /// 請求画像
        /// </summary>
        protected virtual string SeikyuImagePath
        {
            get { return imageRoot + "icon_dt_seikyu.png"; }
        }

        /// <summary>
        /// 顧客管理画像
        /// </summary>
        protected virtual string KokyakuImagePath
        {
            get { return imageRoot + "icon_dt_kokyaku.png"; }
        }

        /// <summary>
        /// YD画像
        /// </summary>
        protected virtual string YDImagePath
        {
            // Returned only for the exact code 9999.
            get { return imageRoot + "icon_ol_drive.png"; }
        }


        /// <summary>
        /// コンバートの入り口
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public virtual object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            //コードが数値であったら
            if (value is int)
            {
                //画像Pathを作る
                string img = CodeToImageSourcePath((int)value);

                //Pathが空文字だったらnullを返却する
                if (string.IsNullOrEmpty(img))
                {
                    // Unknown codes return null instead of an empty path, leaving the bound image
                    // source unset.
                    return null;
                }
                else
                {
                    return img;
                }
            }
            // A null or non-int value, such as a string or a long, also returns null.
            return null;
        }

        /// <summary>
        /// コードを製品コードから画像Pathに変換する
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        protected string CodeToImageSourcePath(int code)
        {
            // div is the thousands part and mod the last digit: code 1010 gives div 1 and mod 0,
            // code 3025 gives div 3 and mod 5. Codes below 1000, negative codes and codes of 6000
            // or more, apart from 9999, end in default.
            int div = code / 1000;
            int mod = code % 10;

            //YD
            if (code == 9999)
            {
                // Checked before the switch because 9999 has div 9, which would otherwise fall to
                // default.
                return YDImagePath;
            }
            switch (div)
            {
                case 1:
                    {
                        // In the 1000s a last digit of 0 selects the aoiro icon and any other
                        // digit the kaikei icon; e.g. 1000 gives aoiro, 1001 kaikei.
                        if (mod == 0) return AoiroImagePath;
                        else return KaikeiImagePath;
                    }

                case 2:
                    {
                        return HanbaiImagePath;
                    }

                case 3:
                    {
                        // The 3000s follow the same last-digit rule: 3000 gives the kyuyokeisan
                        // icon, 3001 the kyuyo icon.
                        if (mod == 0) return KeisanImagePath;
                        else return KyuyoImagePath;
                    }

                case 4:
                    {
                        return KokyakuImagePath;
                    }

                case 5:
                    {
                        return SeikyuImagePath;
                    }

                default:
                    {
                        // Empty string, not null, is the not-found signal that Convert checks with
                        // IsNullOrEmpty.
                        return string.Empty;
                    }
            }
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
            return null;
        }

    }
}
