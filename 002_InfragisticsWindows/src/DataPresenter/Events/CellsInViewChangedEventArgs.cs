using System;
using System.Collections.Generic;

namespace Infragistics.Windows.DataPresenter.Events
{
	/// <summary>
	/// Provides information about the <see cref="DataPresenterBase.CellsInViewChanged"/>.
	/// </summary>
	public class CellsInViewChangedEventArgs : EventArgs
	{
		#region Private Members

		List<VisibleDataBlock> _currentCellsInView;

		#endregion //Private Members

		#region Constructor

		/// <summary>
		/// Initializes a new instance of <see cref="CellsInViewChangedEventArgs"/>.
		/// </summary>
		/// <param name="currentCellsInView">The collection of <see cref="VisibleDataBlock"/> objects representing the cells that are currently in view.</param>
		public CellsInViewChangedEventArgs(List<VisibleDataBlock> currentCellsInView)
		{
			GridUtilities.ValidateNotNull( currentCellsInView );
			_currentCellsInView = currentCellsInView;
		}

		#endregion //Constructor
				
		#region Public Properties
		
		/// <summary>
		/// Returns the collection of <see cref="VisibleDataBlock"/> objects representing the cells that are currently in view.
		/// </summary>
		public List<VisibleDataBlock> CurrentCellsInView
		{
			get { return _currentCellsInView; }
		}
		
		#endregion //Public Properties
	}
}
