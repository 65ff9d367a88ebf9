/*
 * Maps a drive data state to a short status label, with a line break inside the two-line labels.
 * Any other input, including values that are not the enum, gives null.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Obtato.MessageCenter.Client.Controls.Converters
{
    /// <summary>
    /// 会計オンライン会社のDriveテーブルのデータ状態から表示用文字列を取得する。
    /// </summary>
    [ValueConversion(typeof(ObtatoDriveDataState), typeof(string))]
    class DataStateTextConverter : IValueConverter
    {
        /// <summary>
        /// データ状態に応じた表示用文字列を取得する。
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Values of any other type, such as null or a string, fall through to the null result.
            if (value is ObtatoDriveDataState)
            {
                switch ((ObtatoDriveDataState)value)
                {
                    // Unrelated and related states return no label.
                    case ObtatoDriveDataState.NotRelated:
                        return null;
                    case ObtatoDriveDataState.Related:
                        return null;
                    // Audit and Edited both read "in use by you", so the label does not tell them
                    // apart. The two by-other and two by-other-client states likewise share "in
                    // use on another PC".
                    case ObtatoDriveDataState.Audit:
                        return "あなたが\n使用中";
                    case ObtatoDriveDataState.Edited:
                        return "あなたが\n使用中";
                    case ObtatoDriveDataState.AuditByOther:
                        return "別PCで\n使用中";
                    case ObtatoDriveDataState.EditedByOther:
                        return "別PCで\n使用中";
                    case ObtatoDriveDataState.AuditByOtherClient:
                        return "別PCで\n使用中";
                    case ObtatoDriveDataState.EditedByOtherClient:
                        return "別PCで\n使用中";
                    // Used gives a plain "in use" without saying where. Upload gives "uploading",
                    // split across two lines.
                    case ObtatoDriveDataState.Used:
                        return "使用中";
                    case ObtatoDriveDataState.Upload:
                        return "アップ\nロード中";
                    // Any enum value not listed, including an undefined numeric one, gets no
                    // label.
                    default:
                        break;
                }
            }

            return null;
        }

        /// <summary>
        /// 何もしない
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Conversion is one-way; writing back from the target yields null.
            return null;
        }
    }
}
