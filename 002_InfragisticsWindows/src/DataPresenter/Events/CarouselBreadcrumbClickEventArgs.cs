using System.Windows;

namespace Infragistics.Windows.DataPresenter.Events
{
    /// <summary>
    /// Provides information about a click on a <see cref="CarouselBreadcrumb"/>.
    /// </summary>
    public class CarouselBreadcrumbClickEventArgs : RoutedEventArgs
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="CarouselBreadcrumbClickEventArgs"/> class.
        /// </summary>
        /// <param name="breadcrumb">The <see cref="CarouselBreadcrumb"/> that was clicked by the user.</param>
        internal CarouselBreadcrumbClickEventArgs(CarouselBreadcrumb breadcrumb)
        {
            _breadcrumb = breadcrumb;
        }

        #endregion //Constructor

        #region Private Members

        private CarouselBreadcrumb _breadcrumb;

        #endregion //Private Members

        #region Public Properies

        #region Breadcrumb

		/// <summary>
		/// Returns the specific <see cref="CarouselBreadcrumb"/> that was clicked on by the user.
		/// </summary>
        public CarouselBreadcrumb Breadcrumb
        {
            get 
            { 
                return this._breadcrumb; 
            }
        }

        #endregion //Breadcrumb
        
        #endregion //Public Properties
    }
}
