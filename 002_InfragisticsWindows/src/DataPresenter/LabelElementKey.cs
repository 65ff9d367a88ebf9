/*
 * Groups field labels by label presenter style, label line count and content alignment, so labels
 * that match can share presentation. In a report control, or when cell presenters are used and the
 * label wraps, the key falls back to the field itself, so that label never shares with another.
 */
using System;
using System.Windows;

namespace Infragistics.Windows.DataPresenter
{
	internal class LabelElementKey : IEquatable<LabelElementKey>
	{
		private Style _labelPresenterStyle;
		private bool _useFieldAsKey;
		private Field _field;
		private int _lineCount;
		private int _hashCode;
		private CellContentAlignment _cellContentAlignment;

		internal LabelElementKey( Field field)
		{
			FieldLayout fl = field.Owner;

			this._labelPresenterStyle = field.GetFieldSettingsStyleResolved( FieldSettings.LabelPresenterStyleProperty );
			this._lineCount = field.LabelLineCount;
			this._cellContentAlignment = field.CellContentAlignmentResolved;
			
			this._useFieldAsKey = fl.DataPresenter.IsReportControl;
			// Wrapping labels in cell presenter layouts get a per-field key even outside report
			// mode.
			if ( fl.UseCellPresenters && field.LabelTextWrappingResolved != TextWrapping.NoWrap )
				this._useFieldAsKey = true;
			
			if ( this._useFieldAsKey )
			{
				this._field = field;
				return;
			}

			// Example: line count 2, no style and alignment value 0 give a hash of 2.
			this._hashCode = _lineCount.GetHashCode();
			this._hashCode += null != _labelPresenterStyle ? _labelPresenterStyle.GetHashCode() : 0;
			this._hashCode += this._cellContentAlignment.GetHashCode();
		}

		public override int GetHashCode()
		{
			if ( this._useFieldAsKey )
				return _field.GetHashCode();

			return this._hashCode;
		}

		public override bool Equals( object obj )
		{
			// The type test makes null or any other type compare unequal.
			return obj is LabelElementKey && Equals( (LabelElementKey)obj );
		}

		public bool Equals( LabelElementKey other )
		{
			if ( other == null )
				return false;

			if ( this._useFieldAsKey )
				return this._field == other._field;

			return
				other != null &&
				other._labelPresenterStyle == this._labelPresenterStyle &&
				other._lineCount == this._lineCount &&
				other._cellContentAlignment == this._cellContentAlignment;
		}
	}
}
