using System;
using Infragistics.Windows.Editors;

namespace Infragistics.Windows.DataPresenter.Events
{
    /// <summary>
    /// Event arguments for the <see cref="DataPresenterBase.EditModeEnding"/> event.
    /// </summary>
    public class EditModeEndingEventArgs : EditModeEventArgs
    {
		#region Private Members

		private bool cancel;
		private bool force;
		private bool acceptChanges;

		#endregion //Private Members

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="EditModeEndingEventArgs"/> class.
		/// </summary>
		/// <param name="cell">The <see cref="Cell"/> object in edit mode.</param>
		/// <param name="editor">The <see cref="ValueEditor"/> object that is active in the cell.</param>
		/// <param name="acceptChanges">Indicates whether changes to the edited cell should be accepted.</param>
		/// <param name="force">Indicates whether cancellation of edit mode is allowed.</param>
		public EditModeEndingEventArgs(Cell cell, ValueEditor editor, bool acceptChanges, bool force)
			: base(cell, editor)
		{
			this.acceptChanges = acceptChanges;
			this.force = force;
		} 

		#endregion //Constructor

		#region Public Properties

		#region AcceptChanges

		/// <summary>
		/// Gets/sets a value that indicates whether the value of the associated data cell should be updated with the value currently displayed in the cell.
		/// </summary>
        public bool AcceptChanges
        {
            get { return this.acceptChanges; }
            set { this.acceptChanges = value; }
        }

		#endregion //AcceptChanges

		#region Cancel

		/// <summary>
		/// Gets/sets a value that indicates whether the associated cell should remain in edit mode.
		/// </summary>
		/// <exception cref="System.NotSupportedException">Attempting to set this property to true when the value of the Force property is true will result in a NotSupportedException being thrown.</exception>
        public bool Cancel
        {
            get { return this.cancel; }
            set 
            {
                if (value  &&  this.force)
                    throw new System.NotSupportedException(DataPresenterBase.GetString("LE_NotSupportedException_5"));

                this.cancel = value; 
            }
        }

		#endregion //Cancel

		#region Force

		/// <summary>
		/// Gets a value that indicates whether edit mode can be prevented from closing.
		/// </summary>
		/// <remarks>If a handler for this event tries to set the <see cref="Cancel"/> to true while this property is true a <see cref="System.NotSupportedException"/> exception will be thrown.</remarks>
		public bool Force
		{
			get { return this.force; }
		} 

		#endregion //Force	

		#endregion
	}
}
