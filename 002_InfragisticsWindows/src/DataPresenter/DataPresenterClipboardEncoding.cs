/*
 * Reads and writes clipboard cell values through the grid's own ClipboardData object rather than
 * text, so cell values are passed as objects instead of being split from a string.
 */
using System.Windows;
using System.Data;
using System.IO;

namespace Infragistics.Windows.DataPresenter
{
    internal class DataPresenterClipboardEncoding : ClipboardEncoding
    {
        internal DataPresenterClipboardEncoding()
            : base()
        {
        }

        #region Base class overrides
        #region Equals
        /// <summary>
        /// Equality depends only on the exact runtime type, so any two instances are equal;
        /// GetHashCode returns the type's hash to stay consistent with this.
        /// </summary>
        public override bool Equals( object obj )
        {
            return null != obj && obj.GetType() == this.GetType();
        }
        #endregion Equals

        #region GetCellValues
        public override CellValueHolder[,] GetCellValues( string format, IDataObject dataObject )
        {
            CellValueHolder[,] result = null;

            // Yields null when the format is absent or the stored object is not a ClipboardData.
            if ( dataObject.GetDataPresent( format ) )
            {
                ClipboardData data = dataObject.GetData( format ) as ClipboardData;

                if ( null != data )
                    result = data.GetCellValues();
            }

            return result;
        }
        #endregion GetCellValues

        #region GetClipboardData
        public override object GetClipboardData( 
            ClipboardCellValueHolderCollection cellValues, 
            bool includeHeaders )
        {
            // The includeHeaders flag is not consulted; the whole collection goes into the
            // ClipboardData.
            return ClipboardData.Create( cellValues );
        }
        #endregion GetClipboardData

        #region GetHashCode
        public override int GetHashCode()
        {
            return this.GetType().GetHashCode();
        }
        #endregion GetHashCode
        #endregion Base class overrides
    }
}
