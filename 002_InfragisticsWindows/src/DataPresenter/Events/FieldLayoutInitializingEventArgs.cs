namespace Infragistics.Windows.DataPresenter.Events
{
	/// <summary>
	/// Provides information about the <see cref="DataPresenterBase.FieldLayoutInitializing"/> event.
	/// </summary>
	public class FieldLayoutInitializingEventArgs : System.Windows.RoutedEventArgs
	{
		#region Private Members

		private FieldLayout _layout;

		#endregion //Private Members

		#region Constructor

		/// <summary>
		/// Initializes a new instance of <see cref="FieldLayoutInitializingEventArgs"/>.
		/// </summary>
		/// <param name="layout">A reference to the <see cref="FieldLayout"/> that is to be initialized.</param>
		public FieldLayoutInitializingEventArgs(FieldLayout layout)
		{
			this._layout = layout;
		} 

		#endregion //Constructor

		#region Public Properties

		/// <summary>
		/// Returns a reference to the <see cref="FieldLayout"/> that is being initialized.
		/// </summary>
		public FieldLayout FieldLayout
		{
			get { return this._layout; }
		}
		
		#endregion //Public Properties
	}
}
