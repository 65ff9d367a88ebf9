using Infragistics.Windows.Controls;
using Infragistics.Windows.Controls.Events;

namespace Infragistics.Windows.DataPresenter.Events
{
	/// <summary>
	/// Provides information about the <see cref="FieldLayout.FieldChooserOpening"/> event.
	/// </summary>
	public class FieldChooserOpeningEventArgs : CancelableRoutedEventArgs
	{
		#region Private Members

		private FieldChooser _fieldChooser;
		private ToolWindow _toolWindow;

		#endregion //Private Members

		#region Constructor
		/// <summary>
		/// Initializes a new instance of the <see cref="FieldChooserOpeningEventArgs"/> class.
		/// </summary>
		/// <param name="toolWindow">The <see cref="FieldChooser"/>'s parent <see cref="ToolWindow"/>.</param>
		/// <param name="fieldChooser">The <see cref="FieldChooser"/> instance that is about to be opened.</param>
		internal FieldChooserOpeningEventArgs( ToolWindow toolWindow, FieldChooser fieldChooser )
		{
			this._toolWindow = toolWindow;
			this._fieldChooser = fieldChooser;
		} 

		#endregion //Constructor

		#region Public Properties

		#region FieldChooser

		/// <summary>
		/// Returns the <see cref="FieldChooser"/> object associated with the event.
		/// </summary>
		public FieldChooser FieldChooser
		{
			get { return this._fieldChooser; }
		} 

		#endregion // FieldChooser

		#region ToolWindow

		/// <summary>
		/// Returns the FieldChooser's parent <see cref="ToolWindow"/>.
		/// </summary>
		public ToolWindow ToolWindow
		{
			get { return this._toolWindow; }
		} 

		#endregion //ToolWindow

		#endregion // Public Properties
	}
}
