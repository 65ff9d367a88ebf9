namespace Infragistics.Windows.DataPresenter.Events
{
	/// <summary>
	/// Provides information about the <see cref="DataPresenterBase.FieldLayoutInitialized"/> event.
	/// </summary>
	public class FieldLayoutInitializedEventArgs : System.Windows.RoutedEventArgs
	{
		#region Private Members

		private FieldLayout _layout;

		#endregion //Private Members

		#region Constructor

		/// <summary>
		/// Initializes a new instance of <see cref="FieldLayoutInitializedEventArgs"/>.
		/// </summary>
		/// <param name="layout">A reference to the <see cref="FieldLayout"/> that has been initialized.</param>
		public FieldLayoutInitializedEventArgs(FieldLayout layout)
		{
			this._layout = layout;
		} 

		#endregion //Constructor

		#region Public Properties

		/// <summary>
		/// Returns a reference to the <see cref="FieldLayout"/> that has been initialized.
		/// </summary>
		public FieldLayout FieldLayout
		{
			get { return this._layout; }
		}

		#endregion //Public Properties
	}
}
