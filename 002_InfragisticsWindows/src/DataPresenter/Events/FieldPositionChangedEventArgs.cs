namespace Infragistics.Windows.DataPresenter.Events
{
	/// <summary>
	/// Provides information about the <see cref="FieldLayout.FieldPositionChanged"/> event	
	/// </summary>
	public class FieldPositionChangedEventArgs : System.Windows.RoutedEventArgs
	{
		#region Private Members

		private Field						_field;
		private FieldPositionChangeReason	_changeReason;

		#endregion //Private Members

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="FieldPositionChangedEventArgs"/> class.
		/// </summary>
		internal FieldPositionChangedEventArgs( Field field )
		{
			this._field		 = field;
		} 

		/// <summary>
		/// Initializes a new instance of the <see cref="FieldPositionChangedEventArgs"/> class
		/// </summary>
		/// <param name="field">The field whose position was changed</param>
		/// <param name="changeReason">The reason the field's position was changed</param>
		internal FieldPositionChangedEventArgs(Field field, FieldPositionChangeReason changeReason) : this (field)
		{
			_changeReason = changeReason;
		}

		#endregion //Constructor

		#region Public Properties

		#region Field

		/// <summary>
		/// Returns the field whose position was changed
		/// </summary>
		public Field Field
		{
			get { return this._field; }
		} 

		#endregion //Field	

		#region ChangeReason

		/// <summary>
		/// Returns the reason the field's position was changed
		/// </summary>
		public FieldPositionChangeReason ChangeReason
		{
			get {return _changeReason;}
		}

		#endregion //ChangeReason	
    
		#endregion //Public Properties
	}
}
