/*
 * Records where a layout pass places each field item. The layout calls PositionItem, which shifts
 * the rect by the offset for the item's fixed location (near, far or scrollable) and stores it
 * under that item; the indexer reads positions back. Reset clears all stored positions and sets
 * the three offsets for the next pass.
 */
using System.Collections.Generic;
using System.Windows;

namespace Infragistics.Windows.DataPresenter
{
	// We don't want to layout all of the fields all of the time. And we need to know the item locations.
	// So keep track of the locations we set for each fixed field using offsets.
	//
	internal class FieldRectsLayoutContainer : Infragistics.Controls.Layouts.Primitives.ILayoutContainer
	{
		private Dictionary<Infragistics.Controls.Layouts.Primitives.ILayoutItem, Rect> _positions;
		private Vector _nearFixedFieldOffset, _scrollableFieldOffset, _farFixedFieldOffset;

		internal FieldRectsLayoutContainer()
		{
			_positions = new Dictionary<Infragistics.Controls.Layouts.Primitives.ILayoutItem, Rect>();
		}

		internal Rect this[Infragistics.Controls.Layouts.Primitives.ILayoutItem item]
		{
			get
			{
				Rect rect;
				// An item not positioned since the last Reset reads as a zero-sized Rect at the
				// origin, not Rect.Empty.
				if ( false == _positions.TryGetValue( item, out rect ) )
					rect = default( Rect );

				return rect;
			}
			set
			{
				_positions[item] = value;
			}
		}
		

		internal void Reset( Vector nearFixedFieldOffset, Vector scrollableFieldOffset, Vector farFixedFieldOffset )
		{
			_positions.Clear();
			_nearFixedFieldOffset = nearFixedFieldOffset;
			_scrollableFieldOffset = scrollableFieldOffset;
			_farFixedFieldOffset = farFixedFieldOffset;
		}

		#region ILayoutContainer Members

		Rect Infragistics.Controls.Layouts.Primitives.ILayoutContainer.GetBounds( object containerContext )
		{
			return (Rect)containerContext;
		}

		void Infragistics.Controls.Layouts.Primitives.ILayoutContainer.PositionItem( Infragistics.Controls.Layouts.Primitives.ILayoutItem item, Rect rect, object containerContext )
		{
			// Items that are not field layout items get no stored position; a fixed location
			// outside the three cases is stored without any offset.
			FieldLayoutItemBase fli = item as FieldLayoutItemBase;

			if ( null != fli )
			{
				switch ( fli.FixedLocation )
				{
					case FixedFieldLocation.FixedToNearEdge:
						rect.Offset( _nearFixedFieldOffset );
						break;
					case FixedFieldLocation.FixedToFarEdge:
						rect.Offset( _farFixedFieldOffset );
						break;
					case FixedFieldLocation.Scrollable:
						rect.Offset( _scrollableFieldOffset );
						break;
				}

				_positions[item] = rect;
			}
		}

		#endregion
	}
}
