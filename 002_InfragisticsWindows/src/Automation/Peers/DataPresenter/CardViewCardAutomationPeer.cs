/*
 * Automation peer that reports a card view card to UI Automation clients as a Custom control type
 * named CardViewCard; other behavior is inherited from FrameworkElementAutomationPeer.
 */
using System.Windows;
using System.Windows.Automation.Provider;
using System.Windows.Automation.Peers;

namespace Infragistics.Windows.Automation.Peers.DataPresenter
{
	/// <summary>
	/// AutomationPeer Class for CardViewCard
	/// </summary>
	public class CardViewCardAutomationPeer : FrameworkElementAutomationPeer
	{
		#region Constructor

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="owner">Owner element</param>
		public CardViewCardAutomationPeer( FrameworkElement owner )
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
			// With a Custom type, clients tell this element apart from other custom peers by the
			// class name below.
			return AutomationControlType.Custom;
		}

		#endregion // GetAutomationControlTypeCore 

		#region  GetClassNameCore

		/// <summary>
		/// Returns the name of the WPF element that the AutomationPeer owns.
		/// </summary>
		protected override string GetClassNameCore()
		{
			// A constant, so the name stays the same whatever the owner's actual runtime type.
			return "CardViewCard";
		}
		#endregion //GetClassNameCore

		#endregion //Base Class Overrides
	}
}
