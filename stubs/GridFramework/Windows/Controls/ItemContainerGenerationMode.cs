// Stand-in for the grid vendor's Infragistics.Windows.Controls.ItemContainerGenerationMode (its assembly is not available): the members
// the copied grid code uses, with plain bodies.
using System;

namespace Infragistics.Windows.Controls
{
	public partial class ItemContainerGenerationMode
	{
		public ItemContainerGenerationMode() { }
		public static object Recycle { get; set; }
	}
}
