/*
 * Internal choice of where a new-item placeholder sits: none, first or last.
 */
namespace Infragistics.Windows
{
	internal enum NewItemPlaceholderPositionProxy
	{
		None = 0,
		AtBeginning = 1,
		AtEnd = 2,
	}
}
