/*
 * Picks a ClipboardEncoding for a requested clipboard format name, using the data presenter and
 * the incoming data object to choose between variants. HTML and the grid's own ClipboardData
 * format map to fixed encodings. Comma-separated data gets plain-text settings that depend on
 * whether the data object also carries both the BIFF8 and BIFF5 formats. Text formats get
 * tab-separated settings unless the presenter overrides a separator or delimiter property, and
 * unrecognized formats yield null.
 */
using System;
using System.Text;
using System.Windows;

namespace Infragistics.Windows.DataPresenter
{
    internal static class ClipboardEncodingFactory
    {
        /// <summary>
        /// Character sets passed as the fourth argument of PlainTextClipboardEncoding; the variants
        /// used for BIFF-bearing data and for default tab text leave out the quote character, and
        /// the default comma set also lists the space.
        /// </summary>
        private static readonly char[] CSVCriteria = new[] { ',', '\"', '\r', '\n', ' ' };
        private static readonly char[] ExcelCSVCriteria = new[] { ',', '\r', '\n' };
        private static readonly char[] TSVCriteria = new[] { '\t', '\"', '\r', '\n' };
        private static readonly char[] ExcelTSVCriteria = new[] { '\t', '\r', '\n' };
        private static readonly char[] AlwaysUseDelimiter = new char[0];
        private static readonly Encoding TsvEncoding = null;
        private static readonly Encoding CsvEncoding = Encoding.UTF8;

        #region CreateEncoding

        public static ClipboardEncoding CreateEncoding( DataPresenterBase dp, IDataObject dataObject, string format )
        {
            if ( format == DataFormats.Html )
                return new HtmlClipboardEncoding();
            
            if ( format == DataFormats.CommaSeparatedValue )
            {
                if ( IsExcelClipboardData( dataObject ) )
                {
                    return new PlainTextClipboardEncoding( Environment.NewLine, ",", "\"", ExcelCSVCriteria, "\"", CsvEncoding );
                }
                return new PlainTextClipboardEncoding( Environment.NewLine, ",", "\"", CSVCriteria, "\"", CsvEncoding );
            }
            
            if ( format == DataFormats.Text || format == DataFormats.UnicodeText || format == DataFormats.StringFormat )
            {
                // All three properties must have a Default base value source; a local, style or
                // inherited value on any one of them switches to the presenter's own separator,
                // delimiter and record separator with the empty criteria set.
                if ( IsDefault( dp, DataPresenterBase.ClipboardRecordSeparatorProperty ) &&
                        IsDefault( dp, DataPresenterBase.ClipboardCellDelimiterProperty ) &&
                        IsDefault( dp, DataPresenterBase.ClipboardCellSeparatorProperty ) )
                    return new PlainTextClipboardEncoding( Environment.NewLine, "\t", "\"", ExcelTSVCriteria, "\"", TsvEncoding );

                return new PlainTextClipboardEncoding( dp.ClipboardRecordSeparator, dp.ClipboardCellSeparator, dp.ClipboardCellDelimiter, AlwaysUseDelimiter, null, TsvEncoding );
            }
            
            // Compared against the format name registered for the ClipboardData type, so only the
            // grid's own data format reaches this encoding.
            if ( format == ClipboardOperationInfo.GetClipboardDataFormat( typeof( ClipboardData ) ) )
                return new DataPresenterClipboardEncoding();

            return null;
        }
        #endregion

        #region IsDefault

        private static bool IsDefault( DependencyObject d, DependencyProperty property )
        {
            if ( d == null )
                return false;

            ValueSource vs = DependencyPropertyHelper.GetValueSource( d, property );
            return vs.BaseValueSource == BaseValueSource.Default;
        } 
        #endregion

        #region IsExcelClipboardData
        private static bool IsExcelClipboardData( IDataObject dataObject )
        {
            // This is a check to see if the clipboard data is from Excel
            return dataObject != null && dataObject.GetDataPresent( "BIFF8" ) && dataObject.GetDataPresent( "BIFF5" );
        } 
        #endregion
    }
}
