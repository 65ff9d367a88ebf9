/*
 * Groups filter cells the same way cell keys group data cells. Styles come from the
 * filter-specific FieldSettings properties, and the key also records the operand UI type, the
 * filter editor types, the clear-button and operator visibilities, and the alignment. The hash
 * mixes only the operand UI type and the two editor types, while Equals compares all nine
 * settings. In a report control each field gets its own key.
 */
using System;
using System.Windows;
using Infragistics.Windows.Editors;
using Infragistics.Windows.Helpers;

namespace Infragistics.Windows.DataPresenter
{
	// We want to group all of the cells that can share the same cell area panel into a single panel. For
	// example, when EditorWithText cell elements are used, all such cells should go into a single panel.
	// This is so we can share the cell area panel. Similarly with EditorWithCombo cells they all will 
	// go into a common cell area element. To accomplish this, we need a composite key of cell element types
	// and cell element dependent settings to use to group cell elements into common panels. That's what
	// this key class is for.
	//
	internal class FilterCellElementKey : IEquatable<FilterCellElementKey>
	{
		private Style						_cellPresenterStyle;
		private Style						_cellValuePresenterStyle;
		private Style						_editorStyle;
		
		private Type						_editAsType;
		private Type						_editorType;
		private FilterOperandUIType			_operandUIType;

		private Visibility					_clearButtonVisibility;
		private Visibility					_filterOperatorVisibility;
		private CellContentAlignment		_cellContentAlignment;

		private bool						_isPrinting;
		private Field						_field;

		/// <summary>
		/// Built from three inputs only, without the division by 20 used in CellElementKey. Keys
		/// that differ just in styles or visibilities share a hash and are separated by Equals.
		/// </summary>
		private int							_hashCode;

		internal FilterCellElementKey( Field field )
		{
			FieldLayout fl = field.Owner;
			bool useCellPresenters = fl != null && fl.UseCellPresenters;

			// Uses the filter cell value presenter style rather than the field's regular
			// CellValuePresenterStyleResolved.
			this._cellValuePresenterStyle = field.GetFieldSettingsStyleResolved( FieldSettings.FilterCellValuePresenterStyleProperty );

			// Cell presenters are only used in card and record presenters and not when the field layout
			// is using tabular formatting.
			// 
			if ( useCellPresenters )
				this._cellPresenterStyle = field.CellPresenterStyleResolved;

			// Editor style likewise comes from the filter-specific editor style setting.
			this._editorStyle = field.GetFieldSettingsStyleResolved( FieldSettings.FilterCellEditorStyleProperty );

			this._clearButtonVisibility = field.FilterClearButtonVisibilityResolved;
			this._operandUIType = field.FilterOperandUITypeResolved;
			this._editorType = field.FilterEditorTypeResolved;
			this._editAsType = field.FilterEditAsTypeResolved;
			this._filterOperatorVisibility = field.FilterOperatorVisibilityResolved;
			this._cellContentAlignment = field.CellContentAlignmentResolved;
			
			this._isPrinting = fl != null && fl.DataPresenter != null && fl.DataPresenter.IsReportControl;
			// The field is stored for every key, not just in report mode, so ToString can describe
			// any key.
			this._field = field;

			// In report mode _hashCode stays 0 and GetHashCode and Equals switch to the field.
			if ( this._isPrinting )
				return;

			this._hashCode += this._operandUIType.GetHashCode();

			if ( null != this._editorType )
				this._hashCode += this._editorType.GetHashCode();

			if ( null != _editAsType )
				this._hashCode += this._editAsType.GetHashCode();
		}

		public override bool Equals( object obj )
		{
			FilterCellElementKey other = obj as FilterCellElementKey;
			return Equals( other );
		}

		public override int GetHashCode()
		{
			if ( this._isPrinting )
				return this._field.GetHashCode();

			return _hashCode;
		}

		#region IEquatable<FilterCellElementKey> Members

		public bool Equals( FilterCellElementKey key )
		{
			if ( key == null )
				return false;

			if ( this._isPrinting )
				return this._field == key._field;

			return
				this._cellPresenterStyle == key._cellPresenterStyle &&
				this._cellValuePresenterStyle == key._cellValuePresenterStyle &&
				this._editorStyle == key._editorStyle &&
				this._editAsType == key._editAsType &&
				this._editorType == key._editorType &&
				this._operandUIType == key._operandUIType &&
				this._clearButtonVisibility == key._clearButtonVisibility && 
				this._filterOperatorVisibility == key._filterOperatorVisibility &&
				this._cellContentAlignment == key._cellContentAlignment;
		}

		/// <summary>
		/// Reports the field the key was built from, which may be only one of the fields sharing
		/// this key.
		/// </summary>
		public override string ToString()
		{
			return this._field.ToString();
		}

		#endregion
	}
}
