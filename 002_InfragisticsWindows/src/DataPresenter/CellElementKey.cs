/*
 * Builds a composite key from a field's resolved cell settings, so cells whose settings match
 * compare equal and can share a cell area panel. Everything is captured in the constructor, and
 * Equals and GetHashCode read only that snapshot, so later changes to the field are not reflected
 * in an existing key. When the data presenter is a report control, the key reduces to the field
 * itself and each field forms its own group. Cell presenter style and the label key take part only
 * when the field layout uses cell presenters.
 */
using System;
using System.Windows;
using Infragistics.Windows.Editors;

namespace Infragistics.Windows.DataPresenter
{
	// We want to group all of the cells that can share the same cell area panel into a single panel. For
	// example, when EditorWithText cell elements are used, all such cells should go into a single panel.
	// This is so we can share the cell area panel. Similarly with EditorWithCombo cells they all will 
	// go into a common cell area element. To accomplish this, we need a composite key of cell element types
	// and cell element dependent settings to use to group cell elements into common panels. That's what
	// this key class is for.
	//
	internal class CellElementKey : IEquatable<CellElementKey>
	{
		// Keep the data types of these lean so we don't use too much memory.
		// 
		private bool						_isExpandable;
		private bool						_isVertical;
		private Style						_cellPresenterStyle;
		private Style						_cellValuePresenterStyle;
		private Style						_editorStyle;
		private CellContentAlignment		_cellContentAlignment;
		private Type						_editAsType;
		private Type						_editorType;

		private bool						_isPrinting;
		private Field						_field;

		/// <summary>
		/// Sum of the contributions computed in the constructor; the addition wraps on overflow in
		/// the default unchecked context. _isVertical is compared in Equals but not hashed, which
		/// only widens a hash bucket.
		/// </summary>
		private int							_hashCode;

		private LabelElementKey				_labelKey;

		internal CellElementKey( Field field )
		{
			FieldLayout fl = field.Owner;
			bool useCellPresenters = fl != null && fl.UseCellPresenters;

			// A field without an owner is treated as vertical.
			this._isVertical = fl == null || ! fl.IsHorizontal;

			this._isExpandable = field.IsExpandableResolved;

			// Cell presenters are only used in card and record presenters and not when the field layout
			// is using tabular formatting.
			// 
			if ( useCellPresenters )
				this._cellPresenterStyle = field.CellPresenterStyleResolved;

			this._cellValuePresenterStyle = field.CellValuePresenterStyleResolved;
			this._editorStyle = field.EditorStyleResolved;

			this._cellContentAlignment = field.CellContentAlignmentResolved;

			this._editAsType = field.EditAsTypeResolved;
			this._editorType = field.EditorTypeResolved;

			if ( useCellPresenters )
				this._labelKey = field.LabelElementKey;

			// In report mode the hash computation is skipped, so _hashCode stays 0 and GetHashCode
			// uses the field instead.
			this._isPrinting = fl != null && fl.DataPresenter != null && fl.DataPresenter.IsReportControl;
			if ( this._isPrinting )
			{
				this._field = field;
				return;
			}

			if ( this._isExpandable )
				this._hashCode += 1;

			if ( this._cellPresenterStyle != null )
				this._hashCode += this._cellPresenterStyle.GetHashCode() / 20;

			if ( this._cellValuePresenterStyle != null )
				this._hashCode += this._cellValuePresenterStyle.GetHashCode() / 20;

			if ( this._editorStyle != null )
				this._hashCode += this._editorStyle.GetHashCode() / 20;
				
			// The alignment's underlying enum value is added directly.
			this._hashCode += (int)this._cellContentAlignment;

			if ( this._editAsType != null )
				this._hashCode += this._editAsType.GetHashCode() / 20;

			if ( this._editorType != null )
				this._hashCode += this._editorType.GetHashCode() / 20;
		}

		public override bool Equals( object obj )
		{
			CellElementKey other = obj as CellElementKey;
			return Equals( other );
		}

		public override int GetHashCode()
		{
			if ( this._isPrinting )
				return this._field.GetHashCode();

			return _hashCode;
		}

		#region IEquatable<CellElementKey> Members

		public bool Equals( CellElementKey key )
		{
			if ( key == null )
				return false;

			if ( this._isPrinting )
				return this._field == key._field;

			// _labelKey is compared with object.Equals, so two keys built without cell presenters,
			// both holding a null label key, still match.
			return
				this._isVertical == key._isVertical &&
				this._isExpandable == key._isExpandable &&
				this._cellPresenterStyle == key._cellPresenterStyle &&
				this._cellValuePresenterStyle == key._cellValuePresenterStyle &&
				this._editorStyle == key._editorStyle &&
				this._cellContentAlignment == key._cellContentAlignment &&
				this._editAsType == key._editAsType &&
				this._editorType == key._editorType &&
				object.Equals( this._labelKey, key._labelKey );
		}

		#endregion
	}
}
