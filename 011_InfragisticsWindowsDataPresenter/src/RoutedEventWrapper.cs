using System.Windows;

namespace Infragistics.Windows.DataPresenter
{
    /// <summary>
    /// Used to wrap an event into an element that can be databound to.
    /// </summary>
    public class RoutedEventWrapper
    {
        #region Private Members

        private RoutedEvent _routedEvent;

        #endregion // Private Members	

        #region Properties

        #region Public Properties

        #region RoutedEvent

        /// <summary>
        /// Gets or sets the <see cref="System.Windows.RoutedEvent"/> that this object encapsulates.
        /// </summary>
        public RoutedEvent RoutedEvent
        {
            get { return this._routedEvent; }
            set
            {
                // Assigning the same event again is a no-op; the field is only overwritten when
                // the value differs, so a null value is stored like any other.
                if (value != this._routedEvent)
                {
                    this._routedEvent = value;
                }
            }
        }
        #endregion // RoutedEvent

        #endregion // Public Properties

        #endregion // Properties
    }
}
