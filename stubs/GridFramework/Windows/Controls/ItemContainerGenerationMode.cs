// Stand-in for the grid vendor's Infragistics.Windows.Controls.ItemContainerGenerationMode (its assembly
// is not available): the value the copied grid code uses.
namespace Infragistics.Windows.Controls
{
	public enum ItemContainerGenerationMode
	{
		Recycle,
	}
}
