// Stand-in for the grid vendor's Infragistics.Windows.DataPresenter.UndoManager (its assembly is not
// available): the members the copied grid code uses, with plain bodies.
namespace Infragistics.Windows.DataPresenter
{
	public partial class UndoManager
	{
		public static bool IsUndoRedoContext(object context) { return default; }
	}
}
