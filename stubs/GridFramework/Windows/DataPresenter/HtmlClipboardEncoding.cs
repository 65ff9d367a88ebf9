// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.HtmlClipboardEncoding (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.DataPresenter
{
	public partial class HtmlClipboardEncoding : ClipboardEncoding
	{
		public HtmlClipboardEncoding() { }
	}
}
