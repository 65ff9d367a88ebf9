// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.PlainTextClipboardEncoding (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class PlainTextClipboardEncoding : ClipboardEncoding
	{
		public PlainTextClipboardEncoding() { }
		public PlainTextClipboardEncoding(string p0, string p1, string p2, char[] p3, string p4, System.Text.Encoding p5) { }
	}
}
