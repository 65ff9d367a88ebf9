// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.ObjectSerializerBase (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class ObjectSerializerBase
	{
		public ObjectSerializerBase() { }
		protected virtual bool ParseElementOverride(System.Xml.XmlElement p0, System.Type p1, out object p2) { p2 = default; return default; }
		protected virtual bool SaveAsElementOverride(object p0, System.Type p1, out System.Xml.XmlElement p2) { p2 = default; return default; }
	}
}
