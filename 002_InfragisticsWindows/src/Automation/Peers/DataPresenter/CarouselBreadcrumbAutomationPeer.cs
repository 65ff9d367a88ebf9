/*
 * Automation peer that presents a carousel breadcrumb to UI Automation as a hyperlink supporting
 * the Invoke pattern. GetPattern hands back the peer itself for Invoke, and Invoke forwards to the
 * owner's OnCarouselBreadcrumbClick.
 */
using System.Windows;
using System.Windows.Automation.Provider;
using System.Windows.Automation.Peers;
using Infragistics.Windows.DataPresenter;

namespace Infragistics.Windows.Automation.Peers.DataPresenter
{
    /// <summary>
    /// AutomationPeer Class for CarouselBreadcrumb
    /// </summary>
    public class CarouselBreadcrumbAutomationPeer : FrameworkElementAutomationPeer, IInvokeProvider
    {
		#region Constructor

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="owner">Owner element</param>
		public CarouselBreadcrumbAutomationPeer(CarouselBreadcrumb owner) : base(owner)
        {
        }
		#endregion	//Constructor

		#region Base class overrides

		#region GetAutomationControlTypeCore
		/// <summary>
		/// Returns Hyperlink value of the AutomationControlType enum.
		/// </summary>
		/// <returns>Returns AutomationControlType.Hyperlink</returns>
		protected override AutomationControlType GetAutomationControlTypeCore()
        {
			// The Hyperlink control type goes with the Invoke pattern that GetPattern exposes
			// below.
			return AutomationControlType.Hyperlink;
        }
		#endregion	//GetAutomationControlTypeCore
		#region GetClassNameCore
		/// <summary>
		/// Returns the name of the WPF element that the AutomationPeer owns.
		/// </summary>
		protected override string GetClassNameCore()
        {
			return "CarouselBreadcrumb";
        }
		#endregion	//GetClassNameCore
		#region GetPattern
		/// <summary>
		/// Provides the object that the automation client can query to support provider-model behavior or functionality.
		/// </summary>
		/// <param name="patternInterface">The requested pattern, represented as a value of the <see cref="T:System.Windows.Automation.Peers.PatternInterface"/> enumeration.</param>
		/// <returns>The pattern object that is used to fulfill automation requests.</returns>
		public override object GetPattern( PatternInterface patternInterface )
        {
            // Only Invoke is answered by this peer; any other pattern request falls through to the
            // base implementation.
            if (patternInterface == PatternInterface.Invoke)
                return this;

            return base.GetPattern(patternInterface);
        }
		#endregion	//GetPattern
		#endregion	//Base class overrides
		#region IInvokeProvider
		/// <summary>
		/// The cast is valid because the constructor accepts only a CarouselBreadcrumb owner.
		/// </summary>
		void IInvokeProvider.Invoke()
        {
            // A disabled owner raises ElementNotEnabledException, as UI Automation expects of
            // Invoke, and the click handler is not called.
            if ( false == this.IsEnabled() )
                throw new ElementNotEnabledException();           

			((CarouselBreadcrumb)this.Owner).OnCarouselBreadcrumbClick();
        }
		#endregion	//IInvokeProvider
    }
}
