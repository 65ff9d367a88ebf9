using Infragistics.Windows.Controls.Events;

namespace Infragistics.Windows.DataPresenter.Events
{
	/// <summary>
	/// Provides information about the <see cref="FieldLayout.FieldPositionChanging"/> event.
	/// </summary>
	public class FieldPositionChangingEventArgs : CancelableRoutedEventArgs
	{
		#region Private Members

		private Field					_field;
		private FieldPositionChangeReason		_changeReason;

		#endregion //Private Members

		#region Constructor

		/// <summary>
        /// Initializes a new instance of the <see cref="FieldPositionChangingEventArgs"/> class.
        /// </summary>
		/// <param name="field">The field whose position is being changed.</param>
		internal FieldPositionChangingEventArgs(Field field)
		{
			this._field = field;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="FieldPositionChangingEventArgs"/> class.
		/// </summary>
		/// <param name="field">The field whose position is being changed.</param>
		/// <param name="changeReason">The reason that the field's position is being changed</param>
		internal FieldPositionChangingEventArgs(Field field, FieldPositionChangeReason changeReason) : this( field )
		{
			_changeReason = changeReason;
		} 

		#endregion //Constructor

		#region Public Properties

		#region Field

		/// <summary>
		/// Returns the field whose position is being changed 
		/// </summary>
		public Field Field
		{
			get { return this._field; }
		}

		#endregion //Field	

		#region ChangeReason

		/// <summary>
		/// Returns the reason the field's position is being changed
		/// </summary>
		public FieldPositionChangeReason ChangeReason
		{
			get { return _changeReason; }
		}

		#endregion //ChangeReason	

		#endregion //Public Properties
	}
}
