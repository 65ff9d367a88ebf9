using System;
using System.Windows;


namespace Infragistics.Windows.DataPresenter
{
	/// <summary>
	/// A wrapper class that reports a field as being a cell.
	/// </summary>
	internal class CellLayoutItem : FieldLayoutItemBase, IWrapperLayoutItem
	{
		#region Member Variables

		private FieldLayoutItemBase _layoutItem;

		// for variable height records, preferred height (as determined by VirtualizingDataRecordCell.MeasureOverride
		// based on the field settings and the text length of the field's value is stored in this member
		private double? _preferredWidth;
		private double? _preferredHeight;

		private bool _forceUnfixed;
		private FieldGridBagLayoutManager _manager;

		#endregion //Member Variables

		#region Constructors

		internal CellLayoutItem( FieldLayoutItemBase layoutItem )
			: base( layoutItem.Field, layoutItem.IsLabel )
		{
			_layoutItem = layoutItem;
		}
		#endregion //Constructors	
    
		#region Base class overrides

		#region FixedLocation

		public override FixedFieldLocation FixedLocation
		{
			get
			{
				if ( _forceUnfixed )
					return FixedFieldLocation.Scrollable;

				return base.FixedLocation;
			}
		}

		#endregion //FixedLocation

		#region GetVisibility
		protected override Visibility GetVisibility()
		{
			if (null != _manager)
			{
				Record record = _manager.Record;

				if ( null != record && record.ShouldCollapseCell( this.Field ) )
					return Visibility.Collapsed;
			}

			return ( (Infragistics.Controls.Layouts.Primitives.ILayoutItem)_layoutItem ).Visibility;
		}
		#endregion //GetVisibility

		#region GetSize
		public override double GetSize( LayoutItemSize size )
		{
			double preferredExtent;
			VirtualizingDataRecordCellPanel cellPanel;

			// the PreferredHeight/PreferredWidth methodss will also determine a size for
			// variable height records - for which the size will have been recorded in the
			// SetPreferredHeight and/or SetPreferredWidth methods which are called by the
			// VirtualizingDataRecordCell.MeasureOverride method. If those methods were never
			// called because we either don't have the CellPanel or the record isn't variable
			// height, we should use the size from the actual layoutitem
			switch ( size )
			{
				case LayoutItemSize.PreferredWidth:
					if ( _preferredWidth.HasValue )
						return _preferredWidth.Value;
					break;
				case LayoutItemSize.PreferredHeight:
					if ( _preferredHeight.HasValue )
						return _preferredHeight.Value;

					// If our inner layout item has a size of 0 height, we might be in 
					// synch with another field. In the case of the SizeToSynchronizedWidth
					// we do not want to give it a size because we are only applying 
					// 0 as the max height. So if the panel can determine a preferred height, 
					// give it back.
					cellPanel = _manager != null ? _manager.CellPanel : null;
					if ( null != cellPanel &&
						cellPanel.TryGetPreferredExtent( this, !this.IsLabel, false, out preferredExtent ) )
					{
						return preferredExtent;
					}
					break;
				default:
					return _layoutItem.GetSize( size );
			}

			// when in variable height mode, we go with the size of the inner layoutitem
			return _layoutItem.GetSize( size );
		}
		#endregion //GetSize

		#region RecordSizingMode

		public override DataRecordSizingMode RecordSizingMode
		{
			get
			{
				if ( _manager != null )
					return _manager.RecordSizingMode;

				return this.InnerLayoutItem.RecordSizingMode;
			}
		}
		#endregion //RecordSizingMode

		#region SetPreferredHeight

		public override void SetPreferredHeight( double value, ItemSizeType type )
		{
			// when we have variable height records - we want to use the
			// preferred height returned from the VirtualizingDataRecordCell.MeasureOverride
			// usually based on the font size and text length
			FieldLayout fl = this.Field.Owner;
			if ( null == fl || fl.IsHorizontal || !GridUtilities.IsVariableHeightRecordMode( this.RecordSizingMode ) )
				_layoutItem.SetPreferredHeight( value, type );
			else
			{
				this._preferredHeight = value;
				// <-invalidate
				OnHeightChanged();
			}
		}
		#endregion //SetPreferredHeight

		#region SetPreferredWidth

		public override void SetPreferredWidth( double value, ItemSizeType type )
		{
			// when we have variable height columns - we want to use the
			// preferred height returned from the VirtualizingDataRecordCell.MeasureOverride
			// usually based on the font size and text length
			FieldLayout fl = this.Field.Owner;
			if ( null == fl || !fl.IsHorizontal || !GridUtilities.IsVariableHeightRecordMode( this.RecordSizingMode ) )
				_layoutItem.SetPreferredWidth( value, type );
			else
			{
				this._preferredWidth = value;
				// <-invalidate
				OnWidthChanged();
			}
		}
		#endregion //SetPreferredWidth

		#region SizeTypeHeight

		public override ItemSizeType SizeTypeHeight
		{
			get { return _layoutItem.SizeTypeHeight; }
		}
		#endregion //SizeTypeHeight

		#region SizeTypeWidth

		public override ItemSizeType SizeTypeWidth
		{
			get { return _layoutItem.SizeTypeWidth; }
		}
		#endregion //SizeTypeWidth
		
		#endregion //Base class overrides

		#region Internal Properties

		internal bool ForceUnfixed
		{
			get { return _forceUnfixed; }
			set { _forceUnfixed = value; }
		}

		internal FieldLayoutItemBase InnerLayoutItem
		{
			get { return _layoutItem; }
		}

		internal FieldGridBagLayoutManager LayoutManager
		{
			get { return _manager; }
			set { _manager = value; }
		}

		#endregion //Internal Properties

		#region Internal Methods
		internal void InitializeFrom( CellLayoutItem srcItem )
		{
			this._preferredHeight = srcItem._preferredHeight;
			this._preferredWidth = srcItem._preferredWidth;
		}
		#endregion //Internal Methods

		#region IWrapperLayoutItem members

		Infragistics.Controls.Layouts.Primitives.ILayoutItem IWrapperLayoutItem.InnerLayoutItem
		{
			get { return _layoutItem; }
		}

		Nullable<double> IWrapperLayoutItem.ExplicitWidth
		{
			get { return _preferredWidth; }
			set
			{
				if ( !object.Equals( _preferredWidth, value ) )
				{
					_preferredWidth = value;
					OnWidthChanged();
				}
			}
		}

		Nullable<double> IWrapperLayoutItem.ExplicitHeight
		{
			get { return _preferredHeight; }
			set
			{
				if ( !object.Equals( _preferredHeight, value ) )
				{
					_preferredHeight = value;
					OnHeightChanged();
				}
			}
		}
		#endregion //IWrapperLayoutItem members
	}
}
