// Stand-in for the grid vendor's Infragistics.Windows.Automation.Peers.DataPresenter.RecordAutomationPeer (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.Automation.Peers.DataPresenter
{
	public partial class RecordAutomationPeer : System.Windows.Automation.Peers.AutomationPeer
	{
		public RecordAutomationPeer() { }
		public void ClearChildRecordsPeer() { }
		protected override void SetFocusCore() { }
		protected override System.Windows.Point GetClickablePointCore() { return default; }
		protected override string GetAccessKeyCore() { return default; }
		protected override string GetAcceleratorKeyCore() { return default; }
		protected override string GetHelpTextCore() { return default; }
		protected override System.Windows.Automation.Peers.AutomationPeer GetLabeledByCore() { return default; }
		protected override bool IsControlElementCore() { return default; }
		protected override bool IsContentElementCore() { return default; }
		protected override System.Windows.Automation.Peers.AutomationControlType GetAutomationControlTypeCore() { return default; }
		protected override string GetNameCore() { return default; }
		protected override string GetAutomationIdCore() { return default; }
		protected override bool IsPasswordCore() { return default; }
		protected override bool IsEnabledCore() { return default; }
		protected override bool HasKeyboardFocusCore() { return default; }
		protected override bool IsKeyboardFocusableCore() { return default; }
		protected override bool IsRequiredForFormCore() { return default; }
		protected override string GetItemStatusCore() { return default; }
		protected override string GetClassNameCore() { return default; }
		protected override string GetItemTypeCore() { return default; }
		protected override System.Windows.Automation.Peers.AutomationOrientation GetOrientationCore() { return default; }
		protected override bool IsOffscreenCore() { return default; }
		protected override System.Windows.Rect GetBoundingRectangleCore() { return default; }
		public override object GetPattern(System.Windows.Automation.Peers.PatternInterface patternInterface) { return default; }
		protected override System.Collections.Generic.List<System.Windows.Automation.Peers.AutomationPeer> GetChildrenCore() { return default; }
	}
}
