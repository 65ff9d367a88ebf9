/*
 * Wraps another layout item so its preferred width or height can be overridden without changing
 * it. GetSize returns an override for a preferred size once one is set and defers to the wrapped
 * item for every other size, and visibility always comes from the wrapped item. Overrides are set
 * by SetPreferredWidth and SetPreferredHeight or the explicit IWrapperLayoutItem sizes; setting
 * ExplicitWidth or ExplicitHeight to null restores the wrapped item's value.
 */
using System;
using System.Windows;

namespace Infragistics.Windows.DataPresenter
{
	/// <summary>
	/// A wrapper class that reports the wrapped layout item
	/// </summary>
	internal class WrapperLayoutItem : LayoutItem, IWrapperLayoutItem
	{
		#region Member Variables

		private LayoutItem _layoutItem;
		private Nullable<double> _preferredWidth;
		private Nullable<double> _preferredHeight;

		#endregion //Member Variables

		#region Constructors

		internal WrapperLayoutItem( LayoutItem layoutItem )
		{
			GridUtilities.ValidateNotNull( layoutItem );

			this._layoutItem = layoutItem;
		}
		#endregion //Constructors	
    
		#region Base class overrides

		#region GetSize
		/// <summary>
		/// Example: after SetPreferredWidth(120), PreferredWidth reads 120 while MinWidth and
		/// MaxWidth still come from the wrapped item.
		/// </summary>
		public override double GetSize( LayoutItemSize size )
		{
			switch ( size )
			{
				case LayoutItemSize.PreferredWidth:
					if ( _preferredWidth.HasValue )
						return _preferredWidth.Value;
					break;
				case LayoutItemSize.PreferredHeight:
					if ( _preferredHeight.HasValue )
						return _preferredHeight.Value;
					break;
			}

			return this._layoutItem.GetSize( size );
		}
		#endregion //GetSize

		#region GetVisibility

		protected override Visibility GetVisibility()
		{
			return ( (Infragistics.Controls.Layouts.Primitives.ILayoutItem)this._layoutItem ).Visibility;
		}
		#endregion //GetVisibility

		#region SetPreferredHeight
		/// <summary>
		/// The size type is ignored; the override holds until replaced or cleared to null through
		/// ExplicitHeight.
		/// </summary>
		public override void SetPreferredHeight( double value, ItemSizeType type )
		{
			this._preferredHeight = value;
		}
		#endregion //SetPreferredHeight

		#region SetPreferredWidth
		public override void SetPreferredWidth( double value, ItemSizeType type )
		{
			this._preferredWidth = value;
		}
		#endregion //SetPreferredWidth
		
		#endregion //Base class overrides

		#region Public Properties

		public LayoutItem BaseItem
		{
			get { return this._layoutItem; }
		}

		#endregion //Public Properties

		#region IWrapperLayoutItem members

		Infragistics.Controls.Layouts.Primitives.ILayoutItem IWrapperLayoutItem.InnerLayoutItem
		{
			get { return this._layoutItem; }
		}

		Nullable<double> IWrapperLayoutItem.ExplicitWidth
		{
			get { return this._preferredWidth; }
			set
			{
				if ( false == object.Equals( this._preferredWidth, value ) )
				{
					this._preferredWidth = value;
				}
			}
		}

		Nullable<double> IWrapperLayoutItem.ExplicitHeight
		{
			get { return this._preferredHeight; }
			set
			{
				if ( false == object.Equals( this._preferredHeight, value ) )
				{
					this._preferredHeight = value;
				}
			}
		}
		#endregion //IWrapperLayoutItem members
	}
}
