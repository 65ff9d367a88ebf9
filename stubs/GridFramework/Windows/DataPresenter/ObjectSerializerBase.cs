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
		public bool ParseElement(System.Xml.XmlElement p0, System.Type p1, out object p2) { p2 = default; return default; }
		public bool ParseAttribute(System.Xml.XmlElement p0, string p1, System.Type p2, out object p3) { p3 = default; return default; }
		public bool AppendValueHelper(System.Xml.XmlElement p0, string p1, object p2, object p3, System.Type p4) { return default; }
		public System.Xml.XmlElement CreateNewElement(string p0) { return default; }
		public void RegisterInfo(System.Type p0, Infragistics.Windows.DataPresenter.SummaryDefinition.SerializationInfo p1) { }
	}
}
