/*
 * Automation peer that reports a card header element to UI Automation clients as a Custom control
 * type named CardHeaderPresenter; everything else comes from FrameworkElementAutomationPeer.
 */
using System.Windows;
using System.Windows.Automation.Provider;
using System.Windows.Automation.Peers;

namespace Infragistics.Windows.Automation.Peers.DataPresenter
{
	/// <summary>
	/// AutomationPeer Class for CardHeaderPresenter
	/// </summary>
	public class CardHeaderPresenterAutomationPeer : FrameworkElementAutomationPeer
	{
		#region Constructor

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="owner">Owner element</param>
		public CardHeaderPresenterAutomationPeer( FrameworkElement owner )
			: base( owner )
		{ }

		#endregion //Constructor

		#region Base Class Overrides

		#region GetAutomationControlTypeCore

		/// <summary>
		/// Returns Custom value of the AutomationControlType enum.
		/// </summary>
		/// <returns>Returns AutomationControlType.Custom</returns>
		protected override AutomationControlType GetAutomationControlTypeCore()
		{
			// With a Custom type, the class name below is what separates this element from other
			// custom peers.
			return AutomationControlType.Custom;
		}

		#endregion // GetAutomationControlTypeCore

		#region GetClassNameCore

		/// <summary>
		/// Returns the name of the WPF element that the AutomationPeer owns.
		/// </summary>
		protected override string GetClassNameCore()
		{
			// A fixed string, so any owner, including a derived element type, reports this same
			// name.
			return "CardHeaderPresenter";
		}

		#endregion //GetClassNameCore

		#endregion //Base Class Overrides
	}

}
