/*
 * Maps a drive data state to a status colour, using the same groups as the label converter. The
 * user's own use is orange, use elsewhere is green, uploads are blue, and any other state gets no
 * brush.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Obtato.MessageCenter.Client.Controls.Converters
{
    /// <summary>
    /// 会計オンライン会社のDriveテーブルのデータ状態からブラシを取得する。
    /// </summary>
    [ValueConversion( typeof( ObtatoDriveDataState ), typeof( Brush ) )]
    class DataStateToBrushConverter : IValueConverter
    {
        /// <summary>
        /// Brushes are created once per type and shared by every converter instance. Each call
        /// therefore returns the same brush object for a colour rather than a new one.
        /// </summary>
        private static Dictionary<string, Brush> DataStateBrushes;

        static DataStateToBrushConverter()
        {
            DataStateBrushes = new Dictionary<string, Brush>();

            // All three colours are fully opaque (alpha 255). A key used in Convert must be one of
            // these three, since the dictionary indexer throws KeyNotFoundException for any other.
            DataStateBrushes.Add("Orange", new SolidColorBrush(Color.FromArgb(255,255,107,0)));
            DataStateBrushes.Add("Green", new SolidColorBrush(Color.FromArgb( 255, 0, 151, 61)));
            DataStateBrushes.Add("Blue", new SolidColorBrush(Color.FromArgb(255, 0, 58, 140)));
        }

        /// <summary>
        /// Driveの状態を型変換してからそれぞれの状態に応じた色を取得する。
        /// </summary>
        public object Convert( object value, Type targetType, object parameter, System.Globalization.CultureInfo culture )
        {
            // Input that is not the enum, including null, gets no brush.
            if ( value is ObtatoDriveDataState )
            {
                switch ( (ObtatoDriveDataState)value )
                {
                    case ObtatoDriveDataState.NotRelated:
                        return null;
                    case ObtatoDriveDataState.Related:
                        return null;
                    case ObtatoDriveDataState.Audit:
                        return DataStateBrushes[ "Orange" ];
                    case ObtatoDriveDataState.Edited:
                        return DataStateBrushes[ "Orange" ];
                    case ObtatoDriveDataState.AuditByOther:
                        return DataStateBrushes[ "Green" ];
                    case ObtatoDriveDataState.EditedByOther:
                        return DataStateBrushes[ "Green" ];
                    case ObtatoDriveDataState.AuditByOtherClient:
                        return DataStateBrushes[ "Green" ];
                    case ObtatoDriveDataState.EditedByOtherClient:
                        return DataStateBrushes[ "Green" ];
                    // Used is grouped with the other-PC states here and shares their green,
                    // although its label differs.
                    case ObtatoDriveDataState.Used:
                        return DataStateBrushes[ "Green" ];
                    case ObtatoDriveDataState.Upload:
                        return DataStateBrushes[ "Blue" ];
                    default:
                        break;
                }
            }

            return null;
        }

        /// <summary>
        /// 何もしない。
        /// </summary>
        public object ConvertBack( object value, Type targetType, object parameter, System.Globalization.CultureInfo culture )
        {
            // One-way only; conversion back returns null.
            return null;
        }
    }
}
