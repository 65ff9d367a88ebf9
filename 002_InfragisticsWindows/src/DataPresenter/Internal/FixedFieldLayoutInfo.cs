/*
 * Caches, per field layout, which fields are fixed to the near or far edge and how many could be
 * fixed on each side. It also caches the slot range the fixed groups occupy, the layout's column
 * and row counts, and the resulting splitter visibility and enablement. Each getter except
 * FieldLayout first calls VerifyFixedInfo. That call reruns UpdateFixedInfo only when the owner's
 * FixedFieldVersion differs from the version last seen, so the cached values follow that version.
 * Positions come from the optional LayoutInfo when it has an entry for a field, and otherwise from
 * the field's own constraint and FixedLocation.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace Infragistics.Windows.DataPresenter.Internal
{
	internal class FixedFieldLayoutInfo
	{
		#region Constructor

		internal FixedFieldLayoutInfo( FieldLayout owner )
			: this( owner, null )
		{
		}

		/// <summary>
		/// layoutInfo may be null; GetFieldInfo then reads every field's own constraint.
		/// </summary>
		internal FixedFieldLayoutInfo( FieldLayout owner, LayoutInfo layoutInfo )
		{
			GridUtilities.ValidateNotNull( owner );

			this._owner = owner;
			this._layoutInfo = layoutInfo;
		}

		#endregion // Constructor

		#region ColumnCount

		internal int ColumnCount
		{
			get
			{
				VerifyFixedInfo( );

				return this._columnCount;
			}
		}

		#endregion // ColumnCount

		#region FarFixedFields

		internal System.Collections.Generic.IList<Field> FarFixedFields
		{
			get
			{
				VerifyFixedInfo( );

				return _farFixedFields;
			}
		}

		#endregion // FarFixedFields

		#region FarFixedOrigin

		internal int FarFixedOrigin
		{
			get
			{
				VerifyFixedInfo( );

				return this._farFixedOrigin;
			}
		}

		#endregion // FarFixedOrigin

		#region FarFixedSpan

		internal int FarFixedSpan
		{
			get
			{
				VerifyFixedInfo( );

				return this._farFixedSpan;
			}
		}

		#endregion // FarFixedSpan

		#region FarSplitterVisibility

		internal Visibility FarSplitterVisibility
		{
			get
			{
				VerifyFixedInfo( );

				// Return Collapse when there are not fields to make far fixable.
				//
                if ( ( this._fixableFarFieldCount <= 0 && this._farFixedFields.Count <= 0 ) || false == IncludeSplitter( this._fixedUIType ) )
					return Visibility.Collapsed;

				return Visibility.Visible;
			}
		}

		#endregion // FarSplitterVisibility

		#region FieldLayout

		internal FieldLayout FieldLayout
		{
			get
			{
				return this._owner;
			}
		}

		#endregion // FieldLayout

		#region HasFixableFields

		internal bool HasFixableFields
		{
			get
			{
				VerifyFixedInfo( );

				// A NearOrFar field counts on both sides, so one such field alone makes this true.
				return _fixableNearFieldCount > 0 || _fixableFarFieldCount > 0;
			}
		}

		#endregion // HasFixableFields

		#region HasFixedFields

		internal bool HasFixedFields
		{
			get
			{
				VerifyFixedInfo( );

				return this._nearFixedFields.Count > 0 || this._farFixedFields.Count > 0;
			}
		}

		#endregion // HasFixedFields

		#region IncludeSplitterElements

		internal bool IncludeSplitterElements
		{
			get
			{
				this.VerifyFixedInfo( );
				return IncludeSplitter( this._fixedUIType );
			}
		}

		#endregion // IncludeSplitterElements

		#region IsFarSplitterEnabled

		internal bool IsFarSplitterEnabled
		{
			get
			{
				this.VerifyFixedInfo( );
				// Enabled when a field may be fixed far, or when a far-fixed field has an
				// AllowFixingResolved other than No.
				return _fixableFarFieldCount > 0 || this._farUnfixableCount > 0;
			}
		}

		#endregion // IsFarSplitterEnabled

		#region IsNearSplitterEnabled

		internal bool IsNearSplitterEnabled
		{
			get
			{
				this.VerifyFixedInfo( );
				// Enabled when a field may be fixed near, or when a near-fixed field has an
				// AllowFixingResolved other than No.
				return _fixableNearFieldCount > 0 || this._nearUnfixableCount > 0;
			}
		}

		#endregion // IsNearSplitterEnabled

		#region NearFixedFields

		internal System.Collections.Generic.IList<Field> NearFixedFields
		{
			get
			{
				VerifyFixedInfo( );

				return this._nearFixedFields;
			}
		}

		#endregion // NearFixedFields

		#region NearFixedOrigin

		internal int NearFixedOrigin
		{
			get
			{
				VerifyFixedInfo( );

				return this._nearFixedOrigin;
			}
		}

		#endregion // NearFixedOrigin

		#region NearFixedSpan

		internal int NearFixedSpan
		{
			get
			{
				VerifyFixedInfo( );

				return this._nearFixedSpan;
			}
		}

		#endregion // NearFixedSpan

		#region NearSplitterVisibility

		internal Visibility NearSplitterVisibility
		{
			get
			{
				VerifyFixedInfo( );

				// Return Collapse when there are not fields to make near fixable.
				//
                if ( ( this._fixableNearFieldCount <= 0 && this._nearFixedFields.Count <= 0 ) || false == IncludeSplitter( this._fixedUIType ) )
					return Visibility.Collapsed;

				return Visibility.Visible;
			}
		}

		#endregion // NearSplitterVisibility

		#region RowCount

		internal int RowCount
		{
			get
			{
				VerifyFixedInfo( );

				return this._rowCount;
			}
		}

		#endregion // RowCount

		#region Private/Internal Methods

		#region GetFieldInfo

		/// <summary>
		/// Prefers the LayoutInfo entry for the field, when there is one, over the field's own
		/// LayoutConstraint and FixedLocation.
		/// </summary>
		private void GetFieldInfo( Field field, out int column, out int row, out int columnSpan, out int rowSpan, out FixedFieldLocation fixedLocation )
		{
			ItemLayoutInfo layoutInfo;
			GridBagConstraint gbConstraint;

			if ( this._layoutInfo != null )
			{
				layoutInfo = this._layoutInfo[field];
				if ( layoutInfo != null )
				{
					column = layoutInfo.Column;
					row = layoutInfo.Row;
					columnSpan = layoutInfo.ColumnSpan;
					rowSpan = layoutInfo.RowSpan;
					fixedLocation = layoutInfo._fixedLocation;
					return;
				}
			}

			gbConstraint = field.LayoutConstraint;
			column = gbConstraint.Column;
			columnSpan = gbConstraint.ColumnSpan;
			row = gbConstraint.Row;
			rowSpan = gbConstraint.RowSpan;
			fixedLocation = field.FixedLocation;
		}

		#endregion // GetFieldInfo

		#region IncludeSplitter

		/// <summary>
		/// True for ButtonAndSplitter and Splitter; any other UI type has no splitter.
		/// </summary>
		internal static bool IncludeSplitter( FixedFieldUIType type )
		{
			return type == FixedFieldUIType.ButtonAndSplitter || type == FixedFieldUIType.Splitter;
		}

		#endregion // IncludeSplitter

		#region UpdateFixedInfo

		private void UpdateFixedInfo( )
		{
			// The version is recorded first. The HasFixedFields and HasFixableFields getters used
			// at the end then find the cache current and do not call back into this method.
			this._verifiedFixedFieldVersion = this._owner.FixedFieldVersion;

			DataPresenterBase dataPresenter = this._owner.DataPresenter;

			// We need to initialize this always
			//
			this._fixableNearFieldCount = 0;
			this._fixableFarFieldCount = 0;
			this._nearFixedFields.Clear();
			this._farFixedFields.Clear();
			this._nearFixedOrigin = this._nearFixedSpan = 0;
			this._farFixedOrigin = this._farFixedSpan = 0;
			this._columnCount = 0;
			this._rowCount = 0;
			this._farUnfixableCount = 0;
			this._nearUnfixableCount = 0;

			// If field fixing isnt supported, then just return.
			//
			if ( null != dataPresenter && dataPresenter.IsFixedFieldsSupportedResolved )
			{
				bool isHorizontal = this._owner.IsHorizontal;
				int maxEndPos = 0, maxColEndPos = 0, maxRowEndPos = 0;

				foreach ( Field field in this._owner.Fields )
				{
					if ( field.IsInLayout )
					{
						// NearOrFar increments both counters; No and any other value increment
						// neither.
						AllowFieldFixing fieldAllowFixing = field.AllowFixingResolved;
						switch ( fieldAllowFixing )
						{
							case AllowFieldFixing.Far:
								this._fixableFarFieldCount++;
								break;
							case AllowFieldFixing.Near:
								this._fixableNearFieldCount++;
								break;
							case AllowFieldFixing.NearOrFar:
								this._fixableNearFieldCount++;
								this._fixableFarFieldCount++;
								break;
						}

						int column, row, columnSpan, rowSpan;
						FixedFieldLocation fieldFixedLocation;
						this.GetFieldInfo( field, out column, out row, out columnSpan, out rowSpan, out fieldFixedLocation );

						// primaryOrigin is the field's start along the axis fields are fixed on:
						// the row in horizontal layouts, the column otherwise. secondaryOrigin is
						// its end there, the start plus the span; column 2 with span 3 gives 2 and
						// 5.
						int primaryOrigin = isHorizontal ? row : column;
						int secondaryOrigin = primaryOrigin + ( isHorizontal ? rowSpan : columnSpan );
						maxEndPos = Math.Max( maxEndPos, secondaryOrigin );
						maxColEndPos = Math.Max( maxColEndPos, column + columnSpan );
						maxRowEndPos = Math.Max( maxRowEndPos, row + rowSpan );

						switch ( fieldFixedLocation )
						{
							case FixedFieldLocation.FixedToNearEdge:
								this._nearFixedFields.Add( field );
								// Near-fixed fields are taken to start at 0, so the near span is
								// the furthest end of any near field. The far group is pushed to
								// start no earlier than that end.
								this._nearFixedSpan = Math.Max( this._nearFixedSpan, secondaryOrigin );
								this._farFixedOrigin = Math.Max( this._farFixedOrigin, secondaryOrigin );
								if ( AllowFieldFixing.No != fieldAllowFixing )
									this._nearUnfixableCount++;
								break;
							case FixedFieldLocation.Scrollable:
								this._farFixedOrigin = Math.Max( this._farFixedOrigin, secondaryOrigin );
								break;
							case FixedFieldLocation.FixedToFarEdge:
								this._farFixedFields.Add( field );
								// Max and Min are applied in field order, so the far origin
								// depends on that order. A scrollable field ending at 5 followed
								// by a far field at 3 gives 3. The reverse order gives min(0,3)=0
								// and then 5.
								this._farFixedOrigin = Math.Min( this._farFixedOrigin, primaryOrigin );
								if ( AllowFieldFixing.No != fieldAllowFixing )
									this._farUnfixableCount++;
								break;
						}
					}
				}

				// Calculate far span with respect to the origin. This is necessary because the
				// logical layout can have something different. Trying to figuring out the max
				// secondary origin is not helpful by itself.
				//
				this._farFixedSpan = maxEndPos - this._farFixedOrigin;

				// These counts cover every in-layout field whatever its fixed location: the
				// furthest column end and the furthest row end.
				this._columnCount = maxColEndPos;
				this._rowCount = maxRowEndPos;
			}

			// Resolved from the freshly computed fixed and fixable state, so it must follow the
			// loop.
			this._fixedUIType = this._owner.GetFixedFieldUITypeResolved( HasFixedFields, HasFixableFields );
		}

		#endregion // UpdateFixedInfo

		#region VerifyFixedInfo

		private void VerifyFixedInfo( )
		{
			// Any difference triggers a full recompute of every cached value.
			if ( this._verifiedFixedFieldVersion != this._owner.FixedFieldVersion )
				this.UpdateFixedInfo( );
		}

		#endregion // VerifyFixedInfo

		#endregion // Private/Internal Methods

		#region Private Vars

		private FieldLayout _owner;

		/// <summary>
		/// Counts of in-layout fields allowed to be fixed near and far; a NearOrFar field is in
		/// both.
		/// </summary>
		private int _fixableNearFieldCount;
		private int _fixableFarFieldCount;

		/// <summary>
		/// Starts at -1, so the first getter recomputes unless the owner reports that same version.
		/// </summary>
		private int _verifiedFixedFieldVersion = -1;

		private System.Collections.Generic.List<Field> _nearFixedFields = new System.Collections.Generic.List<Field>();
		private System.Collections.Generic.List<Field> _farFixedFields = new System.Collections.Generic.List<Field>();

		private FixedFieldUIType _fixedUIType;

		/// <summary>
		/// _nearFixedOrigin is only ever set to 0 here. The spans and the far origin are slot
		/// counts and indexes along the fixing axis.
		/// </summary>
		private int _nearFixedOrigin;
		private int _nearFixedSpan;
		private int _farFixedOrigin;
		private int _farFixedSpan;

		private int _rowCount;
		private int _columnCount;

		/// <summary>
		/// Counts of fixed fields on each side whose fixing is allowed, used to enable the
		/// splitters.
		/// </summary>
		private int _farUnfixableCount;
		private int _nearUnfixableCount;

		private LayoutInfo _layoutInfo;

		#endregion // Private Vars
	}
}
