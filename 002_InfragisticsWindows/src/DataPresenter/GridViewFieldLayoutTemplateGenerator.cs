/*
 * Supplies grid-view and card-view defaults to the base template generator and translates a cell
 * navigation direction into the direction to move between records. The grid generator keeps one
 * orientation that picks the default cell arrangement, the default label alignment and the
 * direction translation, and changing it through the property discards the generated templates.
 * The headered grid variant only adds support for label headers. The card generator's orientation
 * is optional: without one it reports no logical orientation and hands directions back unchanged.
 * It also reports whether records are arranged in rows and columns, which the grid field map reads
 * when it moves into a neighbouring record.
 */
using System;
using System.Windows;

using System.Windows.Controls;
using Infragistics.Collections;
using Infragistics.Windows.Editors;
using Infragistics.Windows.Helpers;
using Infragistics.Windows.Selection;



namespace Infragistics.Windows.DataPresenter
{
	#region GridViewFieldLayoutTemplateGenerator Class





	/// <summary>
	/// Used to generate field layout templates when in grid view mode.
	/// </summary>





	public class GridViewFieldLayoutTemplateGenerator : FieldLayoutTemplateGenerator
	{
		#region Member Variables

		/// <summary>
		/// The single orientation that drives both the layout defaults and the navigation
		/// translation of this generator.
		/// </summary>
		private Orientation _orientation;

		#endregion //Member Variables

		#region Constructor

		/// <summary>
		/// Assigns the field directly, so unlike the Orientation setter, construction never calls
		/// InvalidateGeneratedTemplates.
		/// </summary>
		public GridViewFieldLayoutTemplateGenerator( FieldLayout fieldLayout, Orientation orientation )
			: base( fieldLayout )
		{
			_orientation = orientation;
		}

		#endregion //Constructor	
    
		#region Base Class Overrides


		#region Orientation









		/// <summary>
		/// Determines the arrangement of the cells for a single record within a <see cref="GridView"/>.
		/// </summary>
		/// <value>
		/// If <see cref="Orientation.Horizontal"/>, the cells within a record will be arranged horizontally. If <see cref="Orientation.Vertical"/>, the cells within a
		/// record will be arranged vertically.</value>
		public Orientation Orientation
		{
			get { return _orientation; }
			set
			{
				// Assigning the current value again is a no-op, so templates that are still valid
				// are not thrown away.
				if ( value != _orientation )
				{
					_orientation = value;
					// The defaults below are derived from the orientation, so any templates
					// already generated from the old value must be rebuilt.
					this.InvalidateGeneratedTemplates();
				}
			}
		}
		#endregion // Orientation	
    
		#region DefaultAutoArrangeCells



		/// <summary>
		/// Determines the default value for the <see cref="FieldLayoutSettings.AutoArrangeCells"/> property.
		/// </summary>
		/// <remarks>
		/// <p class="body">If the value is explicitly assigned the DefaultAutoArrangeCells property has no
		/// effect.</p>
		/// </remarks>
		/// <seealso cref="FieldLayoutSettings.AutoArrangeCells"/>


		public override AutoArrangeCells DefaultAutoArrangeCells
		{
			get
			{
				// The default cell flow runs across the orientation: a horizontal record stacks
				// its auto-arranged cells top to bottom, and a vertical record lays them left to
				// right.
				if ( _orientation == Orientation.Horizontal )
					return AutoArrangeCells.TopToBottom;

				return AutoArrangeCells.LeftToRight;
			}
		}

		#endregion //DefaultAutoArrangeCells

		#region DefaultAutoArrangePrimaryFieldReservation

		/// <summary>
		/// Determines the default value for the <see cref="FieldLayoutSettings.AutoArrangePrimaryFieldReservation"/> property.
		/// </summary>
		/// <remarks>
		/// <p class="body">If the value is explicitly assigned the <see cref="DefaultAutoArrangePrimaryFieldReservation"/> property has no
		/// effect.</p>
		/// </remarks>
		/// <seealso cref="FieldLayoutSettings.AutoArrangePrimaryFieldReservation"/>
		protected override AutoArrangePrimaryFieldReservation DefaultAutoArrangePrimaryFieldReservation
		{
			get
			{
				// Both orientations reserve the first cell for the primary field by default, so
				// unlike the other defaults this one does not read the orientation.
				return AutoArrangePrimaryFieldReservation.ReserveFirstCell;
			}
		}
		#endregion //DefaultAutoArrangePrimaryFieldReservation	
    
		#region DefaultCellContentAlignment







		/// <summary>
		/// Determines the default value for the <see cref="FieldSettings.CellContentAlignment"/> property.
		/// </summary>
		/// <remarks>
		/// <p class="body">If the value is explicitly assigned the DefaultCellContentAlignment property has no
		/// effect.</p>
		/// </remarks>
		/// <seealso cref="FieldSettings.CellContentAlignment"/>


		public override CellContentAlignment DefaultCellContentAlignment
		{
			get
			{
				// A horizontal record places each label to the left of its value; a vertical
				// record places the label above it, and in both cases the value stretches.
				if ( _orientation == Orientation.Horizontal )
					return CellContentAlignment.LabelLeftOfValueStretch;

				return CellContentAlignment.LabelAboveValueStretch;
			}
		}
		#endregion //DefaultCellContentAlignment

		#region CellPresentation







		/// <summary>
		/// Indicates where the <see cref="FieldLayout"/> that owns this template generator is used.
		/// </summary>
		/// <seealso cref="FieldSettings.CellContentAlignment"/>
		/// <seealso cref="CellPresentation"/>


		public override CellPresentation CellPresentation
		{
			get { return CellPresentation.GridView; }
		}
		#endregion //CellPresentation

		#region GetRecordNavigationDirectionFromCellNavigationDirection

		/// <summary>
		/// Translates a cell navigation direction to a record navigation direction
		/// </summary>
		/// <param name="cellNavigationDirection">The requested cell navigation direction to be translated.</param>
		/// <returns>A PanelNavigationDirection which when applied to a record will result in the same navigation as the given cell navigation direction.</returns>
		public override PanelNavigationDirection GetRecordNavigationDirectionFromCellNavigationDirection( PanelNavigationDirection cellNavigationDirection )
		{
			// Next and Previous always map onto the axis the records are stacked along. An arrow
			// is remapped only when it runs along the other axis: in Vertical, Left and Right
			// become Above and Below, and in Horizontal, Above and Below become Left and Right.
			// For example, in Vertical, Left from the first cell becomes Above, so the move
			// continues into the record above.
			switch ( cellNavigationDirection )
			{
				case PanelNavigationDirection.Next:

					if ( this.LogicalOrientation == Orientation.Vertical )
						return PanelNavigationDirection.Below;

					return PanelNavigationDirection.Right;

				case PanelNavigationDirection.Previous:

					if ( this.LogicalOrientation == Orientation.Vertical )
						return PanelNavigationDirection.Above;

					return PanelNavigationDirection.Left;

				case PanelNavigationDirection.Left:

					if ( this.LogicalOrientation == Orientation.Vertical )
						return PanelNavigationDirection.Above;
 
					// Left in Horizontal already points at the neighbouring record, so it breaks
					// out and is returned unchanged below.
					break;

				case PanelNavigationDirection.Right:

					if ( this.LogicalOrientation == Orientation.Vertical )
						return PanelNavigationDirection.Below;
                 
					break;

				case PanelNavigationDirection.Above:

					if ( this.LogicalOrientation == Orientation.Horizontal )
						return PanelNavigationDirection.Left;
 
					break;

				case PanelNavigationDirection.Below:

					if ( this.LogicalOrientation == Orientation.Horizontal )
						return PanelNavigationDirection.Right;
 
					break;

			}

			// Reached for arrows that already run between records and for any direction the switch
			// does not handle.
			return cellNavigationDirection;
		}

		#endregion GetRecordNavigationDirectionFromCellNavigationDirection

		#region LogicalOrientation

		/// <summary>
		/// Gets the orientation.
		/// </summary>
		/// <remarks>
		/// <p class="body">This property can only be read if <see cref="HasLogicalOrientation"/> is true.</p>
		/// </remarks>
		/// <value>The orientation as defined by the GridViewFieldLayoutTemplateGenerator's <see cref="Orientation"/> property.</value>
		/// <exception cref="InvalidOperationException">InvalidOperationException will be thrown if this property is read and <see cref="HasLogicalOrientation"/> is false.</exception>
		/// <seealso cref="Orientation"/>
		/// <seealso cref="HasLogicalOrientation"/>
		public override Orientation LogicalOrientation
		{
			// Always readable here, because HasLogicalOrientation is always true for this
			// generator.
			get { return _orientation; }
		}

		#endregion LogicalOrientation

		#region HasLogicalOrientation

		/// <summary>
		/// Gets a value indicating whether this instance has a logical orientation.
		/// </summary>
		/// <remarks>
		/// <p class="body">If this property is true then the <see cref="LogicalOrientation"/> property can be retrieved.</p>
		/// </remarks>
		/// <value>
		/// <c>true</c> if this instance has a logical orientation; otherwise, <c>false</c>.
		/// </value>
		public override bool HasLogicalOrientation
		{
			get { return true; }
		}

		#endregion HasLogicalOrientation    
    
		#endregion //Base Class Overrides
	}

	#endregion // GridViewFieldLayoutTemplateGenerator Class

	#region HeaderedGridViewFieldLayoutTemplateGenerator Class





	/// <summary>
	/// Indicates the style and layout of a <see cref="FieldLayout"/> object within a <see cref="GridView"/>.
	/// </summary>


	public class HeaderedGridViewFieldLayoutTemplateGenerator : GridViewFieldLayoutTemplateGenerator
	{
		/// <summary>
		/// Initializes a new HeaderedGridViewFieldLayoutTemplateGenerator
		/// </summary>
		public HeaderedGridViewFieldLayoutTemplateGenerator( FieldLayout fieldLayout, Orientation orientation ) : base( fieldLayout, orientation )
		{
		}

		#region Base class overrides

		#region SupportsLabelHeaders







		/// <summary>
		/// Indicates if the layout supports label headers.
		/// </summary>
		/// <remarks>
		/// <p class="body">If this property returns true then <see cref="FieldSettings.LabelHeaderHeight"/> and <see cref="FieldSet.LabelHeaderHeight"/> settings can be honored.</p>
		/// </remarks>
		/// <seealso cref="FieldSettings.LabelHeaderHeight"/>
		/// <seealso cref="FieldSet.LabelHeaderHeight"/>


		public override bool SupportsLabelHeaders
		{
			get
			{
				// This is the only behaviour the headered variant changes; the orientation,
				// defaults and navigation come unchanged from the grid generator.
				return true;
			}
		}
		#endregion //SupportsLabelHeaders
    
		#endregion //Base class overrides
	}

	#endregion // HeaderedGridViewFieldLayoutTemplateGenerator Class

	#region CardViewFieldLayoutTemplateGenerator Class






	/// <summary>
	/// Used to generate field layout templates when in card view mode.
	/// </summary>






	public class CardViewFieldLayoutTemplateGenerator : FieldLayoutTemplateGenerator
	{
		#region Member Variables

		/// <summary>
		/// Null means the card layout has no logical orientation, which switches off direction
		/// translation and the orientation-based wrapping in the grid field map.
		/// </summary>
		private Nullable<Orientation> _orientation;
		/// <summary>
		/// Exposed through AreRecordsArrangedInRowsAndCols. When it is true, the grid field map
		/// keeps the current row and column on Left or Right moves into another record and does not
		/// enable implicit wrapping.
		/// </summary>
		private bool _recordsArrangedInRowsAndCols;

		#endregion //Member Variables

		#region Constructor

		/// <summary>
		/// Creates a generator with no orientation and with records not arranged in rows and
		/// columns, so HasLogicalOrientation is false.
		/// </summary>
		public CardViewFieldLayoutTemplateGenerator( FieldLayout fieldLayout )
			: this( fieldLayout, null, false )
		{
		}
    
		/// <summary>
		/// Initializes an instance of CardViewFieldLayoutTemplateGenerator
		/// </summary>
		public CardViewFieldLayoutTemplateGenerator( FieldLayout fieldLayout, Nullable<Orientation> orientation, bool recordsArrangedInRowsAndCols )
			: base( fieldLayout )
		{
			_orientation = orientation;
			_recordsArrangedInRowsAndCols = recordsArrangedInRowsAndCols;
		}
    
		#endregion //Constructor

		#region Base class overrides

		#region AreRecordsArrangedInRowsAndCols

		internal override bool AreRecordsArrangedInRowsAndCols
		{
			get
			{
				return _recordsArrangedInRowsAndCols;
			}
		}
		#endregion //AreRecordsArrangedInRowsAndCols
    
		#region DefaultAutoArrangeCells



		/// <summary>
		/// Determines the default value for the <see cref="FieldLayoutSettings.AutoArrangeCells"/> property.
		/// </summary>
		/// <remarks>
		/// <p class="body">If the value is explicitly assigned the DefaultAutoArrangeCells property has no
		/// effect.</p>
		/// </remarks>
		/// <seealso cref="FieldLayoutSettings.AutoArrangeCells"/>


		public override AutoArrangeCells DefaultAutoArrangeCells
		{
			get
			{
				// Card view always flows cells top to bottom by default, whatever orientation was
				// supplied.
				return AutoArrangeCells.TopToBottom;
			}
		}
		#endregion //DefaultAutoArrangeCells	
    
		#region CellPresentation







		/// <summary>
		/// Indicates where the <see cref="FieldLayout"/> that owns this template generator is used.
		/// </summary>
		/// <seealso cref="FieldLayout.Settings"/>
		/// <seealso cref="FieldSettings.CellContentAlignment"/>
		/// <seealso cref="CellPresentation"/>


		public override CellPresentation CellPresentation
		{
			get { return CellPresentation.CardView; }
		}
		#endregion //CellPresentation

		#region GetRecordNavigationDirectionFromCellNavigationDirection

		/// <summary>
		/// Translates a cell navigation direction to a record navigation direction
		/// </summary>
		/// <param name="cellNavigationDirection">The requested cell navigation direction to be translated.</param>
		/// <returns>A PanelNavigationDirection which when applied to a record will result in the same navigation as the given cell navigation direction.</returns>
		public override PanelNavigationDirection GetRecordNavigationDirectionFromCellNavigationDirection( PanelNavigationDirection cellNavigationDirection )
		{
			// Without an orientation there is no axis to translate onto; the grid field map then
			// turns arrows into Next or Previous itself.
			if ( false == this.HasLogicalOrientation )
				return cellNavigationDirection;

			// Only Next and Previous are translated; every arrow direction falls through
			// unchanged.
			switch ( cellNavigationDirection )
			{
				case PanelNavigationDirection.Next:

					if ( this.LogicalOrientation == Orientation.Vertical )
						return PanelNavigationDirection.Below;

					return PanelNavigationDirection.Right;

				case PanelNavigationDirection.Previous:

					if ( this.LogicalOrientation == Orientation.Vertical )
						return PanelNavigationDirection.Above;

					return PanelNavigationDirection.Left;
			}

			return cellNavigationDirection;
		}

		#endregion GetRecordNavigationDirectionFromCellNavigationDirection

		#region HasLogicalOrientation

		/// <summary>
		/// Gets a value indicating whether this instance has a logical orientation.
		/// </summary>
		/// <remarks>
		/// <p class="body">If this property is true then the <see cref="LogicalOrientation"/> property can be retrieved.</p>
		/// </remarks>
		/// <value>
		/// <c>true</c> if this instance has a logical orientation; otherwise, <c>false</c>.
		/// </value>
		public override bool HasLogicalOrientation
		{
			// True only when an orientation was passed to the constructor.
			get { return _orientation != null; }
		}

		#endregion HasLogicalOrientation

		#region LogicalOrientation

		/// <summary>
		/// Gets the orientation.
		/// </summary>
		/// <value>The orientation as defined by the CardViewFieldLayoutTemplateGenerator constructor, or <see cref="Orientation.Vertical"/> if none was specified.</value>
		/// <seealso cref="HasLogicalOrientation"/>
		public override Orientation LogicalOrientation
		{
			get
			{
				// Falls back to Vertical when no orientation was given. GridFieldMap.GetCell reads
				// this even when HasLogicalOrientation is false, but it also checks that flag
				// before it enables wrapping, so the fallback value has no effect there.
				return this._orientation == null
					? Orientation.Vertical
					: this._orientation.Value;
			}
		}
		#endregion LogicalOrientation
    
		#region PrimaryFieldDefaultCellContentAlignment

		/// <summary>
		/// Returns the default CellContentAlignment for the primary field of a CardView
		/// </summary>
		public override CellContentAlignment PrimaryFieldDefaultCellContentAlignment
		{
			get
			{
				return CellContentAlignment.LabelAboveValueStretch;
			}
		}
		#endregion //PrimaryFieldDefaultCellContentAlignment
    
		#endregion //Base class overrides
	}

	#endregion // CardViewFieldLayoutTemplateGenerator Class
}
