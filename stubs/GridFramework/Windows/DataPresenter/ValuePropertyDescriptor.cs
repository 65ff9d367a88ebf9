// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.ValuePropertyDescriptor (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class ValuePropertyDescriptor : System.ComponentModel.PropertyDescriptor
	{
		public ValuePropertyDescriptor() : base("Value", null) { }
		public bool IsReadOnlyList(object p0) { return default; }
		public override System.Type PropertyType { get { return default; } }
		public override bool IsReadOnly { get { return default; } }
		public override System.Type ComponentType { get { return default; } }
		public override bool ShouldSerializeValue(object component) { return default; }
		public override void SetValue(object component, object value) { }
		public override void ResetValue(object component) { }
		public override object GetValue(object component) { return default; }
		public override bool CanResetValue(object component) { return default; }
	}
}
