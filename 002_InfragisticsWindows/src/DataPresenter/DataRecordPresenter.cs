using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace Infragistics.Windows.DataPresenter
{
	#region DataRecordPresenter Class

	/// <summary>
	/// Element used to visual represent a <see cref="DataRecord"/> in a <see cref="DataPresenterBase"/>.
	/// </summary>
	/// <remarks>
	/// <para class="body">
	/// <b>DataRecordPresenter</b> is an element that is used to display a <see cref="DataRecord"/> in a 
	/// <see cref="DataPresenterBase"/>. It exposes the add, changed and data error state of its associated
	/// <see cref="DataRecord"/> and calculates the auto-fit extents of its cell area.
	/// </para>
	/// <para class="body">
	/// The <see cref="RecordPresenter.RecordProperty"/> property identifies the <see cref="DataRecord"/> with
	/// which the <b>DataRecordPresenter</b> is associated.
	/// </para>
	/// </remarks>
	/// <seealso cref="DataRecordCellArea"/>
	/// <seealso cref="DataRecord"/>
	/// <seealso cref="CellValuePresenter"/>
	/// <seealso cref="RecordPresenter.RecordProperty"/> 
	[DesignTimeVisible(false)]
	public class DataRecordPresenter : RecordPresenter
	{
		#region Constants

		#endregion //Constants

		#region Member Variables

		private WeakReference												associatedVirtualizingDataRecordCellPanel;
		private WeakReference _headerRecordCollection;
		private CachedAutoFitExtent _cachedAutoFitExtent;

		#endregion //Member Variables

		#region Desing-time Support / Theme-related Static Variables

		#region Theme-related Static Variables

		private static volatile bool		s_DefaultTemplatesCached = false;
		private static ControlTemplate		s_DefaultTemplate = null;
		private static ControlTemplate		s_DefaultTemplateTabluar = null;
		private static ControlTemplate		s_DefaultTemplateCardView = null;


		#endregion //Theme-related Static Variables 

		#endregion //Design-time Support / Theme-related Static Variables
 
		#region Dependency Properties

		#region AutoFitCellAreaHeightProperty

		/// <summary>
		/// Identifies the read-only <see cref="AutoFitCellAreaHeight"/> dependency property.
		/// </summary>
		/// <seealso cref="AutoFitCellAreaHeight"/>
		private static readonly DependencyPropertyKey AutoFitCellAreaHeightPropertyKey =
			DependencyProperty.RegisterReadOnly("AutoFitCellAreaHeight",
				typeof(double), typeof(DataRecordPresenter),
				new FrameworkPropertyMetadata(double.NaN, new PropertyChangedCallback(OnAutoFitExtentChanged)));

		/// <summary>
		/// Identifies the <see cref="AutoFitCellAreaHeight"/> dependency property.
		/// </summary>
		/// <seealso cref="AutoFitCellAreaHeight"/>
		internal static readonly DependencyProperty AutoFitCellAreaHeightProperty = AutoFitCellAreaHeightPropertyKey.DependencyProperty;

		#endregion //AutoFitCellAreaHeightProperty

		#region AutoFitCellAreaWidthProperty

		/// <summary>
		/// Identifies the read-only <see cref="AutoFitCellAreaWidth"/> dependency property.
		/// </summary>
		/// <seealso cref="AutoFitCellAreaWidth"/>
		private static readonly DependencyPropertyKey AutoFitCellAreaWidthPropertyKey =
			DependencyProperty.RegisterReadOnly("AutoFitCellAreaWidth",
				typeof(double), typeof(DataRecordPresenter),
				new FrameworkPropertyMetadata(double.NaN, new PropertyChangedCallback(OnAutoFitExtentChanged)));

		/// <summary>
		/// Identifies the <see cref="AutoFitCellAreaWidth"/> dependency property.
		/// </summary>
		/// <seealso cref="AutoFitCellAreaWidth"/>
		internal static readonly DependencyProperty AutoFitCellAreaWidthProperty = AutoFitCellAreaWidthPropertyKey.DependencyProperty;

		#endregion //AutoFitCellAreaWidthProperty

		#region DataErrorProperty

		/// <summary>
		/// Identifies the <see cref="DataError"/> dependency property
		/// </summary>
		/// <seealso cref="DataError"/>
		/// <seealso cref="UpdateDataError"/>
		internal static readonly DependencyPropertyKey DataErrorPropertyKey =
			DependencyProperty.RegisterReadOnly(
				"DataError",
				typeof(object), typeof(DataRecordPresenter),
				new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.None));

		/// <summary>
		/// Identifies the read-only <see cref="DataError"/> dependency property.
		/// </summary>
		/// <seealso cref="DataError"/>
		public static readonly DependencyProperty DataErrorProperty
			= DataErrorPropertyKey.DependencyProperty;

		#endregion //DataErrorProperty

		#region DataRecordProperty

		static private readonly DependencyPropertyKey DataRecordPropertyKey =
			DependencyProperty.RegisterReadOnly("DataRecord", typeof(DataRecord), typeof(DataRecordPresenter),
			new FrameworkPropertyMetadata());
		
		/// <summary>
		/// Identifies the <see cref="DataRecord"/> dependency property
		/// </summary>
		/// <seealso cref="DataRecord"/>
		public static readonly DependencyProperty DataRecordProperty = DataRecordPropertyKey.DependencyProperty;
		#endregion //DataRecordProperty

		#region HasDataErrorProperty

		/// <summary>
		/// Identifies the <see cref="HasDataError"/> dependency property.
		/// </summary>
		/// <seealso cref="HasDataError"/>
		/// <seealso cref="DataError"/>
		/// <seealso cref="UpdateDataError"/>
		internal static readonly DependencyPropertyKey HasDataErrorPropertyKey =
			DependencyProperty.RegisterReadOnly(
				"HasDataError",
				typeof(bool), typeof(DataRecordPresenter),
				new FrameworkPropertyMetadata(KnownBoxes.FalseBox, FrameworkPropertyMetadataOptions.None));

		/// <summary>
		/// Identifies the <see cref="HasDataError"/> dependency property
		/// </summary>
		/// <seealso cref="HasDataError"/>
		/// <seealso cref="DataError"/>
		/// <seealso cref="UpdateDataError"/>
		public static readonly DependencyProperty HasDataErrorProperty
			= HasDataErrorPropertyKey.DependencyProperty;

		#endregion //HasDataErrorProperty

		#region IsAddRecordProperty

		private static readonly DependencyPropertyKey IsAddRecordPropertyKey =
			DependencyProperty.RegisterReadOnly("IsAddRecord", typeof(bool), typeof(DataRecordPresenter),
			new FrameworkPropertyMetadata(KnownBoxes.FalseBox));

		/// <summary>
		/// Identifies the <see cref="IsAddRecord"/> dependency property.
		/// </summary>
		/// <seealso cref="IsAddRecord"/>
		public static readonly DependencyProperty IsAddRecordProperty
			= IsAddRecordPropertyKey.DependencyProperty;

		#endregion //IsAddRecordProperty

		#region IsDataChangedProperty

		private static readonly DependencyPropertyKey IsDataChangedPropertyKey =
			DependencyProperty.RegisterReadOnly("IsDataChanged", typeof(bool), typeof(DataRecordPresenter),
			new FrameworkPropertyMetadata(KnownBoxes.FalseBox));

		/// <summary>
		/// Identifies the <see cref="IsDataChanged"/> dependency property.
		/// </summary>
		/// <seealso cref="IsDataChanged"/>
		public static readonly DependencyProperty IsDataChangedProperty 
			= IsDataChangedPropertyKey.DependencyProperty;

		#endregion //IsDataChangedProperty
		
		#region HeaderAreaBackground

        /// <summary>
        /// Identifies the <see cref="HeaderAreaBackground"/> dependency property.
        /// </summary>		
        public static readonly DependencyProperty HeaderAreaBackgroundProperty = DependencyProperty.Register("HeaderAreaBackground", typeof(Brush), typeof(DataRecordPresenter), new FrameworkPropertyMetadata((Brush)null));		

		#endregion //HeaderAreaBackground

		#endregion //Dependency Properties      

		#region Constructor
		static DataRecordPresenter()
		{
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(DataRecordPresenter), new FrameworkPropertyMetadata(typeof(DataRecordPresenter)));
		}
		#endregion //Constructor
   
		#region Base class overrides

			#region GetDefaultTemplateProperty
		internal override ControlTemplate GetDefaultTemplateProperty( DependencyProperty templateProperty )
		{
			if ( ! s_DefaultTemplatesCached )
			{
				lock ( typeof( DataRecordPresenter ) )
				{
					if ( ! s_DefaultTemplatesCached )
					{
						Style style = Themes.DataPresenterResourceSet<Themes.DataPresenterGeneric.Locator>.DataRecordPresenter;

						if ( null != style )
						{
							s_DefaultTemplate = Utilities.GetPropertyValueFromStyle( style, Control.TemplateProperty, true, false ) as ControlTemplate;
							s_DefaultTemplateTabluar = Utilities.GetPropertyValueFromStyle( style, DataRecordPresenter.TemplateGridViewProperty, true, false ) as ControlTemplate;
							s_DefaultTemplateCardView = Utilities.GetPropertyValueFromStyle( style, DataRecordPresenter.TemplateCardViewProperty, true, false ) as ControlTemplate;
						}

						s_DefaultTemplatesCached = true;
					}
				}
			}

			if ( templateProperty == Control.TemplateProperty )
				return s_DefaultTemplate;
			else if ( templateProperty == DataRecordPresenter.TemplateGridViewProperty )
				return s_DefaultTemplateTabluar;
			else if ( templateProperty == DataRecordPresenter.TemplateCardViewProperty )
				return s_DefaultTemplateCardView;
			else
                return null;
		}
			#endregion //GetDefaultTemplateProperty

			#region GetRecordContentAreaTemplate

		/// <summary>
		/// Returns the RecordContentArea to be used when generating the visual structure of the RecordPresenter.
		/// </summary>
		/// <param name="generator">The FieldLayoutTemplateGenerator that is generating the DataRecordPresenter.</param>
		/// <returns>The DataTemplate for the RecordContentArea.</returns>
		internal override DataTemplate GetRecordContentAreaTemplate(FieldLayoutTemplateGenerator generator)
		{
			// Template data records get their own content area template.
			if (this.Record is TemplateDataRecord)
			{
				return generator.TemplateDataRecordContentAreaTemplate;
			}

			return generator.GeneratedVirtualRecordContentAreaTemplate;
		}

			#endregion //GetRecordContentAreaTemplate 

            #region GetRecordForMeasure

        internal override Record GetRecordForMeasure()
        {
            if (_headerRecordCollection != null)
            {
                ViewableRecordCollection headers = CoreUtilities.GetWeakReferenceTargetSafe(_headerRecordCollection) as ViewableRecordCollection;

                if (headers != null && headers.Count > 0)
                    return headers[0];
            }

            return this.Record;
        }

            #endregion //GetRecordForMeasure

            #region OnApplyTemplate

		/// <summary>
		/// Called when the Template's tree has been generated
		/// </summary>
		/// <seealso cref="FrameworkElement.OnApplyTemplate"/>
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();      
		}

			#endregion //OnApplyTemplate

            #region OnMouseLeftButtonDown

        /// <summary>
        /// Called before the MouseLeftButtonDown event occurs. 
        /// </summary>
        /// <seealso cref="UIElement.OnMouseLeftButtonDown(MouseButtonEventArgs)"/>
        /// <param name="e">Event arguments.</param>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);

            #region Refactored

            // Prevent mouse LeftDown from being handled by LabelPresenters in the header row which causes
            // click-to-sort if not handled.
            if (!e.Handled && this.IsHeaderRecord && this.ShouldDisplayRecordContent == false && this.ShouldDisplayGroupByRecordContent == false)
            {
                // If a header has a context menu then it could have focus. We would expect that clicking on
                // it would close that menu, so we only handle the event if it did not involve a LabelPresenter
                // whose associated field supports a label click action.
                //
                DependencyObject clickedElement = e.OriginalSource as DependencyObject;
                if (clickedElement != null)
                {
                    LabelPresenter lp = clickedElement as LabelPresenter;

                    if (lp == null)
                        lp = Utilities.GetAncestorFromType(clickedElement, typeof(LabelPresenter), true, this) as LabelPresenter;

                    if (lp != null && lp.Field != null && lp.Field.LabelClickActionResolved != LabelClickAction.Nothing)
                        return;
                }

                e.Handled = true;
            }

            #endregion // Refactored
        }

            #endregion //OnMouseLeftButtonDown

			#region OnPropertyChanged

		/// <summary>
		/// Called when the value of a dependency property on this element has changed.
		/// </summary>
		/// <seealso cref="IsAddRecord"/>
		/// <seealso cref="IsDataChanged"/>
		/// <seealso cref="DataError"/>
		/// <seealso cref="RecordPresenter.RecordProperty"/> 
		protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
		{
			DataRecord dr;
			
			base.OnPropertyChanged(e);

			// We shouldn't do anything if the presenter shouldn't be connected to the 
			// data item.
			//
			if (this.IsClearingBindings)
				return;

			if (e.Property == RecordProperty)
			{
				dr = e.NewValue as DataRecord;

				this.SetValue(DataRecordPresenter.DataRecordPropertyKey, dr);

				if (dr != null && this.IsHeaderRecord == false)
				{
					this.SetValue(DataRecordPresenter.IsAddRecordPropertyKey, KnownBoxes.FromValue(dr.IsAddRecord));
					this.SetValue(DataRecordPresenter.IsDataChangedPropertyKey, KnownBoxes.FromValue(dr.IsDataChanged));
				}
			}
				#region chart row sections

			else if (e.Property == ActualHeightProperty || e.Property == ActualWidthProperty)
			{
				FieldLayout fl = this.FieldLayout;

				if (fl != null)
				{
					if (e.Property == ActualHeightProperty && fl.IsAutoFitHeight)
						UpdateAutoFitProperties();

					if (e.Property == ActualWidthProperty && fl.IsAutoFitWidth)
						UpdateAutoFitProperties();
				}
			}

				#endregion //chart row sections 
		}
			#endregion //OnPropertyChanged

			#region OnRecordChanged

		/// <summary>
		/// Called when the <see cref="RecordPresenter.Record"/> associated with the element has changed
		/// </summary>
		/// <param name="oldRecord">The <see cref="Record"/> associated with this element</param>
		/// <param name="newRecord">The new <see cref="Record"/> object that is associated with this element</param>
		protected override void OnRecordChanged(Record oldRecord, Record newRecord)
		{
			base.OnRecordChanged( oldRecord, newRecord );        

			UpdateDataError();
		}

			#endregion //OnRecordChanged

			#region OnRecordPropertyChanged

		/// <summary>
		/// Raised when a property on the record object has changed.
		/// </summary>
		/// <param name="e">Contains the property name and old/new values.</param>
		protected override void OnRecordPropertyChanged(PropertyChangedEventArgs e)
		{
			base.OnRecordPropertyChanged(e);

			// check the name of the property that changed
			switch (e.PropertyName)
			{
				// make sure the record's IsDataChanged property matches the cached version
				case "IsAddRecord":
					this.SetValue(DataRecordPresenter.IsAddRecordPropertyKey, KnownBoxes.FromValue(((DataRecord)this.Record).IsAddRecord));
					break;
				case "IsDataChanged":
					this.SetValue(DataRecordPresenter.IsDataChangedPropertyKey, KnownBoxes.FromValue(((DataRecord)this.Record).IsDataChanged));
					break;
				case "DataError":
				{
					this.UpdateDataError();
					break;
				}
			}
		}

			#endregion //OnRecordPropertyChanged

		#endregion //Base class overrides

		#region Properties

			#region Non-Public

				#region AssociatedVirtualizingDataRecordCellPanel

		internal VirtualizingDataRecordCellPanel AssociatedVirtualizingDataRecordCellPanel
		{
			get
			{
				if ( null == associatedVirtualizingDataRecordCellPanel )
					return null;

				VirtualizingDataRecordCellPanel panel =
					CoreUtilities.GetWeakReferenceTargetSafe( associatedVirtualizingDataRecordCellPanel )
					as VirtualizingDataRecordCellPanel;

				if ( null == panel )
					associatedVirtualizingDataRecordCellPanel = null;

				return panel;
			}
			set
			{
				if ( null == value )
					associatedVirtualizingDataRecordCellPanel = null;
				else
					associatedVirtualizingDataRecordCellPanel = new WeakReference( value );
			}
		}

				#endregion //AssociatedVirtualizingDataRecordCellPanel

			#endregion //Non-Public

		#region Public Properties

			#region AutoFitCellAreaHeight

		internal double AutoFitCellAreaHeight
		{
			get
			{
				return CalculateCellAreaAutoFitExtent(this, false);
			}
		}

			#endregion //AutoFitCellAreaHeight

			#region AutoFitCellAreaWidth

		internal double AutoFitCellAreaWidth
		{
			get
			{
				return CalculateCellAreaAutoFitExtent(this, true);
			}
		}

			#endregion //AutoFitCellAreaWidth

			#region DataError

		/// <summary>
		/// Gets the data error reported by the associated <see cref="DataRecord"/>.
		/// </summary>
		/// <seealso cref="DataErrorProperty"/>
		/// <seealso cref="HasDataError"/>
		/// <seealso cref="DataRecordPresenter.DataRecord"/>
		[Bindable(true), ReadOnly(true), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public object DataError
		{
			get
			{
				return this.GetValue(DataRecordPresenter.DataErrorProperty);
			}
		}

		internal void UpdateDataError()
		{
			bool hasDataError = false;
			object dataError = null;

			DataRecord dr = this.DataRecord;

			if (dr != null)
			{
				dataError = dr.DataError;
				hasDataError = dr.HasDataError;
			}

			this.SetValue(DataRecordPresenter.DataErrorPropertyKey, dataError);
			this.SetValue(DataRecordPresenter.HasDataErrorPropertyKey, hasDataError);
		}

			#endregion //DataError

			#region DataRecord

		/// <summary>
		/// Returns the associated record. If the element is not associated with a <see cref="DataRecord"/> this will return null.
		/// </summary>
		/// <seealso cref="DataRecordProperty"/>
		/// <seealso cref="DataError"/>
		/// <seealso cref="RecordPresenter.Record"/>
		public DataRecord DataRecord
		{
			get
			{
				return this.Record as DataRecord;
			}
		}

			#endregion //DataRecord

			#region HasDataError

		/// <summary>
		/// Returns true if the associated <see cref="DataRecord"/> has reported a data error.
		/// </summary>
		/// <seealso cref="HasDataErrorProperty"/>
		/// <seealso cref="DataError"/>
		[ReadOnly(true), Bindable(true), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool HasDataError
		{
			get
			{
				return (bool)this.GetValue( DataRecordPresenter.HasDataErrorProperty );
			}
		}

			#endregion //HasDataError

			#region IsAddRecord

		/// <summary>
		/// Indicates if the <see cref="DataRecord"/> is a new record.
		/// </summary>
		/// <seealso cref="IsAddRecordProperty"/>
		/// <seealso cref="IsDataChanged"/>
		[Bindable(true), ReadOnly(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsAddRecord
		{
			get
			{
				return (bool)this.GetValue(DataRecordPresenter.IsAddRecordProperty);
			}
		}

			#endregion //IsAddRecord

			#region IsDataChanged

		/// <summary>
		/// Indicates if the <see cref="DataRecord"/> has any modifications.
		/// </summary>
		/// <seealso cref="IsDataChangedProperty"/>
		/// <seealso cref="IsAddRecord"/>
		[Bindable(true), ReadOnly(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsDataChanged
		{
			get
			{
				return (bool)this.GetValue(DataRecordPresenter.IsDataChangedProperty);
			}
		}

			#endregion //IsDataChanged

			#region HeaderAreaBackground

        /// <summary>
        /// Gets or sets the background for the header area.
        /// </summary>		
        public System.Windows.Media.Brush HeaderAreaBackground
        {
            get
            {
                return (Brush)this.GetValue(DataRecordPresenter.HeaderAreaBackgroundProperty);
            }

            set
            {
                this.SetValue(DataRecordPresenter.HeaderAreaBackgroundProperty, value);
            }
        }

			#endregion //HeaderAreaBackground

		#endregion //Public Properties

		#endregion //Properties

		#region methods

			#region Public

				#region PrepareContainerForItem
        internal override void PrepareContainerForItem(object item, bool isUsedForHeaderOnly)
		{
            base.PrepareContainerForItem(item, isUsedForHeaderOnly);

			if ( null == item )
				return;

			
			// Null out the cached autofit extents. We will pick them up from template data record
			// cache when our template generator picks us up and generates the visuals.
			// 
			this._cachedAutoFitExtent = null;

			DataRecord dr = this.Record as DataRecord;

            // The cached auto-fit extents are data dependent, so only use them for virtualized
            // data records and not for template data records.
            // 
            if (null != dr && RecordType.DataRecord == dr.RecordType)
			{
				FieldLayout fl = dr.FieldLayout;
				if (null != fl && fl.IsAutoFit)
				{
					double? fitWidth = null;
					double? fitHeight = null;

					if (fl.IsAutoFitWidth)
					{
						fitWidth = fl.TemplateDataRecordCache.GetCachedAutoFitWidth(dr);

						if (null != fitWidth)
							this.SetValue(AutoFitCellAreaWidthPropertyKey, fitWidth.Value);
					}

					if (fl.IsAutoFitHeight)
					{
						fitHeight = fl.TemplateDataRecordCache.GetCachedAutoFitHeight(dr);

						if (null != fitHeight)
							this.SetValue(AutoFitCellAreaHeightPropertyKey, fitHeight.Value);
					}
							
					// If we are able to retrieve extents from the autofit extents cache in the
					// layout's template data record cache, use them and don't calculate them
					// later when our control is rendered.
					// 
					if (null != fitWidth || null != fitHeight)
					{
						this._cachedAutoFitExtent = new CachedAutoFitExtent();
						this._cachedAutoFitExtent._width = fitWidth;
						this._cachedAutoFitExtent._height = fitHeight;
					}
				}
			}
		}

				#endregion //PrepareContainerForItem

                #region GetChildCellValuePresenters

        /// <summary>
        /// Returns a collection of child <see cref="CellValuePresenter"/> for the specified DataRecordPresenter.
        /// </summary>
        public CellValuePresenter[] GetChildCellValuePresenters()
		{
            List<CellValuePresenter> childCVPs = this.GetChildCellValuePresenterList();
            CellValuePresenter[] ret = new CellValuePresenter[childCVPs.Count];
            
            if (childCVPs.Count > 0)
                childCVPs.CopyTo(ret);

            return ret;
		}

                #endregion //GetChildCellValuePresenters

				#region OnRecordResized

		internal void OnRecordResized()
		{
			this.InvalidateMeasure();

			UIElement container = null;
			List<CellPresenter> childCellPresenters = this.GetChildCellPresenterList();

			if (childCellPresenters.Count > 0)
			{
				foreach (CellPresenter cellPresenter in childCellPresenters)
					cellPresenter.OnRecordResized();

				container = VisualTreeHelper.GetParent(childCellPresenters[0]) as UIElement;
			}
			else
			{
				List<CellValuePresenter> childCellValuePresenters = this.GetChildCellValuePresenterList();

				foreach (CellValuePresenter cellValuePrenter in childCellValuePresenters)
					cellValuePrenter.InvalidateMeasure();

				container = 
					childCellValuePresenters.Count > 0 ?
					VisualTreeHelper.GetParent(childCellValuePresenters[0]) as UIElement : null;
			}

			if (container is VirtualizingDataRecordCellPanel)
				container.InvalidateMeasure();
		}

				#endregion //OnRecordResized

                #region SetHeaderRecordCollection

        /// <summary>
        /// Associates the specified collection with this presenter so we can identify the first generated record when in card view
        /// </summary>
        /// <param name="records">The header records, or null.</param>
        internal void SetHeaderRecordCollection(ViewableRecordCollection records)
        {
            _headerRecordCollection = records == null ? null : new WeakReference(records);
        }

                #endregion //SetHeaderRecordCollection 
        
            #endregion //Public

            #region Private

                #region OnAutoFitExtentChanged

		private static void OnAutoFitExtentChanged( DependencyObject target, DependencyPropertyChangedEventArgs e )
		{
			DataRecordPresenter drp = target as DataRecordPresenter;
			if ( null == drp || drp.TreatAsCollapsed || !drp.IsVisible )
				return;

			// Keep the layout's autofit extent cache in sync with the new extent of a virtualized record.
			// 
			DataRecord dr = drp.Record as DataRecord;
			if ( null != dr && RecordType.DataRecord == dr.RecordType )
			{
				FieldLayout fl = dr.FieldLayout;
				if ( null != fl )
				{
					if ( fl.IsAutoFitWidth && e.Property == AutoFitCellAreaWidthProperty )
						fl.TemplateDataRecordCache.SetCachedAutoFitWidth( dr, (double)e.NewValue );

					if ( fl.IsAutoFitHeight && e.Property == AutoFitCellAreaHeightProperty )
						fl.TemplateDataRecordCache.SetCachedAutoFitHeight( dr, (double)e.NewValue );
				}
			}
		}

                #endregion //OnAutoFitExtentChanged

                #region CalculateCellAreaAutoFitExtent


		internal static double CalculateCellAreaAutoFitExtent(RecordPresenter rp, bool isAutoFitWidth)
		{
			FieldLayout fl = rp.FieldLayout;
			if (null == fl)
				return double.NaN;

			// Shortcut.
			// 
			if (isAutoFitWidth)
			{
				if (!fl.IsAutoFitWidth)
					return double.NaN;

				DataRecordPresenter drp = rp as DataRecordPresenter;

				if (null != drp && null != drp._cachedAutoFitExtent && null != drp._cachedAutoFitExtent._width)
					return drp._cachedAutoFitExtent._width.Value;
			}
			else
			{
				if (!fl.IsAutoFitHeight)
					return double.NaN;

				DataRecordPresenter drp = rp as DataRecordPresenter;

				if (null != drp && null != drp._cachedAutoFitExtent && null != drp._cachedAutoFitExtent._height)
					return drp._cachedAutoFitExtent._height.Value;
			}

			FrameworkElement cellsControl = null;
			FrameworkElement clipToElement = null;
			bool isScaled = false;
			GetCellAreaAndRestrictToElement( rp, ref cellsControl, ref clipToElement, out isScaled );

			if ( null == clipToElement
				|| isAutoFitWidth && clipToElement.ActualWidth < 1.0
				|| !isAutoFitWidth && clipToElement.ActualHeight < 1.0
				|| null == cellsControl )
				return double.NaN;

			Point cellAreaOrigin = isScaled ? new Point( 0, 0 ) : cellsControl.TranslatePoint( new Point( 0, 0 ), clipToElement );

			if ( !isScaled )
			{
				// Account for any transforms on the elements that we are translating points from. For example,
				// we could have a transform on the SummaryRecordPresenter (which is a RecordCellAreaBase). We need to
				// account for that here.
				// 
				RecordCellAreaBase raBase = Utilities.GetAncestorFromType( cellsControl, typeof( RecordCellAreaBase ), true, rp ) as RecordCellAreaBase;
				if ( null != raBase )
				{
					GeneralTransform transform = raBase.RenderTransform;
					if ( null != transform && transform != Transform.Identity )
					{
						transform = transform.Inverse;
						cellAreaOrigin = transform.Transform( cellAreaOrigin );
					}
				}
			}

			double extentExclChrome = 0;

			if ( null != fl )
			{
				Record record = rp.Record;
				if ( null != record )
					extentExclChrome += record.FieldLayout.TemplateDataRecordCache.GetVirtPanelOffset( true, true );

				while ( null != record )
				{
					extentExclChrome += record.FarOffset;

					record = record.ParentRecord;
					if ( null != record )
						extentExclChrome += record.FieldLayout.TemplateDataRecordCache.GetNestedContentChrome( record, true );
				}
			}

			ScrollContentPresenter scp = clipToElement as ScrollContentPresenter;
			if ( null != scp )
			{
				IScrollInfo scrollInfo = null;
				if ( scp.CanContentScroll )
				{
					scrollInfo = scp.Content as IScrollInfo;
					if ( null == scrollInfo )
					{
						// In case of Cards control, the RecordListControl will have an ItemsPresenter
						// which is templated by the item-template and is scrollable. In that case,
						// we'll get to the item template's implementation of IScrollInfo via the 
						// visual tree.
						// 
						ItemsPresenter itemsPresenter = scp.Content as ItemsPresenter;
						if ( null != itemsPresenter && VisualTreeHelper.GetChildrenCount( itemsPresenter ) > 0 )
							scrollInfo = VisualTreeHelper.GetChild( itemsPresenter, 0 ) as IScrollInfo;
					}
				}

				if ( null == scrollInfo )
					scrollInfo = scp;

				if ( null != scrollInfo )
				{
					if ( isAutoFitWidth )
						extentExclChrome += scrollInfo.HorizontalOffset;
					else
						extentExclChrome += scrollInfo.VerticalOffset;
				}
			}

			if ( isAutoFitWidth )
				return Math.Max( clipToElement.ActualWidth - ( extentExclChrome + cellAreaOrigin.X ), 1 );
			else
				return Math.Max( clipToElement.ActualHeight - ( extentExclChrome + cellAreaOrigin.Y ), 1 );
		}

		private static void GetCellAreaAndRestrictToElement( 
			RecordPresenter rp,
			ref FrameworkElement cellPanel, 
			ref FrameworkElement clipToElement,
			out bool isScaled )
		{
			DataPresenterBase dataPresenter = rp.DataPresenter;
			ViewBase view = null == dataPresenter ? null : dataPresenter.CurrentViewInternal;

			Type stopAtType;
			if ( null != view && view.AutoFitToRecord )
				stopAtType = view.RecordPresenterContainerType;
			else
				stopAtType = typeof( RecordListControl );

			// Find the nearest parent scroll content presenter with a list control parent
			// that will bound the cell area.
			// 
			if ( null != stopAtType )
				clipToElement = GetAutoFitScrollPresenter( rp, stopAtType, out isScaled ) as ScrollContentPresenter;
			else
				isScaled = false;

			// If we could not get the scroll content presenter by one of the methods above,
			// restrict the cellsControl to the record presenter.
			// 
			if ( null == clipToElement && stopAtType != typeof( RecordListControl ) )
				clipToElement = rp;

			if ( null == clipToElement )
				return;

			DataRecordPresenter drp = rp as DataRecordPresenter;
			if ( null != drp )
				cellPanel = drp.AssociatedVirtualizingDataRecordCellPanel;

			// No guarantee that the virtualized panel will not be null here.
			if ( null == cellPanel )
				cellPanel = Utilities.GetDescendantFromType( rp, typeof( VirtualizingDataRecordCellPanel ), true ) as VirtualizingDataRecordCellPanel;

			// We may have a SummaryRecordCellArea within the presenter instead.
			//
			if (cellPanel == null)
			{
				if (rp is SummaryRecordPresenter)
					cellPanel = Utilities.GetDescendantFromType(rp, typeof(SummaryRecordCellArea), true) as SummaryRecordCellArea;
				else
					cellPanel = Utilities.GetDescendantFromType( rp, typeof( DataRecordCellArea ), true ) as DataRecordCellArea;

				// Otherwise it is perhaps a header, in which case we use the header label area.
				// 
				if ( null == cellPanel )
				{
					cellPanel = Utilities.GetDescendantFromType( rp, typeof( HeaderLabelArea ), true ) as HeaderLabelArea;
					return;
				}
			}

			// If nested panels are not supported in the view, return the clip to element
			// which is the scroll content presenter around the list control.
			// 
			if ( null != view && !view.IsNestedPanelsSupported )
				return;

			// First scroll container starting from the current record's presenter,
			// which will usually be nested. Use the scroll content presenter as
			// the one to restrict the autofit to. Note that we'll account for nested
			// bands' scrolling stuff fromelse where.
			// 
			Panel itemsPanel = dataPresenter.CurrentPanel;
			if ( null != itemsPanel )
			{
				clipToElement = Utilities.GetAncestorFromType( itemsPanel, typeof( ScrollContentPresenter ), true, null, stopAtType ) 
					as ScrollContentPresenter;

				if ( null != clipToElement )
					return;
			}

			// If the item panel was not in the visual tree or we could not get the clip to element,
			// find the first nested record presener and go from there.
			// 
			while ( null != clipToElement && null != rp.Record && null != rp.Record.ParentDataRecord )
			{
				rp = Utilities.GetAncestorFromType( clipToElement, typeof( DataRecordPresenter ), true, dataPresenter ) as RecordPresenter;
				if ( null != rp )
					clipToElement = Utilities.GetAncestorFromType( rp, typeof( ScrollContentPresenter ), true, null, stopAtType ) 
						as ScrollContentPresenter;
				else
					break;
			}
		}

                #endregion //CalculateAutoFitExtent

                #region GetAutoFitScrollPresenter


		private static DependencyObject GetAutoFitScrollPresenter( 
			FrameworkElement descendant,
			Type stopAtType,
			out bool isScaled )
		{
			isScaled = false;

			// Start from our visual parent. We'll be returning on the first found
			// scroll presenter.
			// 
			DependencyObject parent = descendant;
			do
			{
				parent = VisualTreeHelper.GetParent( parent );

				// What we are looking for is a scroll presenter around the record 
				// presenters. If we pass a scaling viewbox (in case of cards) we
				// note that the content is scaled.

				if ( parent is ScrollContentPresenter )
					return (ScrollContentPresenter)parent;
				
				if ( parent is Viewbox && ( (Viewbox)parent ).Stretch != Stretch.None )
				{
					isScaled = true;
				}
			} while ( null != parent && ! stopAtType.IsAssignableFrom( parent.GetType( ) ) );

			return parent as DependencyObject;
		}   

                #endregion //GetAutoFitScrollPresenter

                #region GetChildCellValuePresenterList

        private List<CellValuePresenter> GetChildCellValuePresenterList()
        {
            //Check necessary pre-conditions.
            if (null == this.FieldLayout)
                return new List<CellValuePresenter>();

            //Create the list that holds the child <see cref="CellValuePresenter"/> objects. 
            List<CellValuePresenter> childCVPs = new List<CellValuePresenter>(this.FieldLayout.Fields.Count);

            DataRecordCellArea cellArea = Utilities.GetDescendantFromType(
                this,
                typeof(DataRecordCellArea),
                false) as DataRecordCellArea;

            if (null == cellArea)
                return childCVPs;

            UIElement content = cellArea.Content as UIElement;

            if (!(content is Grid) && !(content is VirtualizingDataRecordCellPanel))
                return childCVPs;

            // Go through the panel and add <see cref="CellValuePresenter"/> objects to the list.
            int childCount = VisualTreeHelper.GetChildrenCount(content);
            for (int childIndex = 0; childIndex < childCount; childIndex++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(content, childIndex);

                if ( child is CellValuePresenter )
                {
                    childCVPs.Add( child as CellValuePresenter );
                }
                else
                {
                    // This will happen if the virtual panel has a template with something other
                    // than a grid.
                    // 
                    CellValuePresenter cvp = Utilities.GetDescendantFromType( child, typeof( CellValuePresenter ), true ) as CellValuePresenter;
                    if ( null != cvp )
                        childCVPs.Add( cvp );
                }
            }


            return childCVPs;
        }

                #endregion //GetChildCellValuePresenterList


                #region GetChildCellPresenterList

        private List<CellPresenter> GetChildCellPresenterList()
        {
            //Check necessary pre-conditions.
            if (null == this.FieldLayout)
                return new List<CellPresenter>();

            //Create the list that holds the child <see cref="CellPresenter"/> objects. 
            List<CellPresenter> childCPs = new List<CellPresenter>(this.FieldLayout.Fields.Count);

            DataRecordCellArea cellArea = Utilities.GetDescendantFromType(
                this,
                typeof(DataRecordCellArea),
                false) as DataRecordCellArea;

            if (null == cellArea)
                return childCPs;

            UIElement content = cellArea.Content as UIElement;

            if (!(content is Grid) && !(content is VirtualizingDataRecordCellPanel))
                return childCPs;

            int childCount = VisualTreeHelper.GetChildrenCount(content);

            for (int childIndex = 0; childIndex < childCount; childIndex++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(content, childIndex);

                if (child is CellPresenter)
                    childCPs.Add(child as CellPresenter);
            }

            return childCPs;
        }

                #endregion //GetChildCellPresenterList 

                #region UpdateAutoFitProperties

        internal override void UpdateAutoFitProperties( )
		{
            // Clear AutoFit properties if the DataRecordPresenter is not arranged.
            //
            if (this.IsArrangedInView == false)
            {
                DataRecordPresenter.ClearAutoFitCellAreaProperties(this);
                return;
            }

			base.UpdateAutoFitProperties( );
			DataRecordPresenter.UpdateAutoFitPropertiesHelper( this );
		}

		internal static void ClearAutoFitCellAreaProperties( RecordPresenter rp )
		{
			rp.ClearValue( AutoFitCellAreaWidthPropertyKey );
			rp.ClearValue( AutoFitCellAreaHeightPropertyKey );
		}

		internal static void UpdateAutoFitPropertiesHelper( RecordPresenter rp )
		{
			if (rp.IsHeaderRecord)
			{
				if (rp.HasHeaderContent == false)
					return;
			}
			else if (rp.ShouldDisplayRecordContent == false)
				return;


			FieldLayout fl = rp.FieldLayout;
			if ( null == fl )
				return;

			DataRecordPresenter drp = rp as DataRecordPresenter;

			// Null out the cached autofit extents since we will calculate the new autofit extents
			// and cache them in the field layout's template data record cache.
			// 
			if ( null != drp && null != drp._cachedAutoFitExtent )
				drp._cachedAutoFitExtent = null;

			if ( fl.IsAutoFitWidth )
			{
				double fitWidth = CalculateCellAreaAutoFitExtent( rp, true );

				if ( null != drp )
					fl.TemplateDataRecordCache.SetCachedAutoFitWidth( rp.Record, fitWidth );

				rp.SetValue( AutoFitCellAreaWidthPropertyKey, fitWidth );
			}
			else
				rp.ClearValue( AutoFitCellAreaWidthPropertyKey );

			
			if ( fl.IsAutoFitHeight )
			{
				double fitHeight = CalculateCellAreaAutoFitExtent( rp, false );
				
				if ( null != drp )
					fl.TemplateDataRecordCache.SetCachedAutoFitHeight( rp.Record, fitHeight );

				rp.SetValue( AutoFitCellAreaHeightPropertyKey, fitHeight );
			}
			else
				rp.ClearValue( AutoFitCellAreaHeightPropertyKey );
		}

		#endregion //UpdateAutoFitProperties

                #endregion //Private 

            #endregion //Methods

		#region CachedAutoFitExtent Class

		private class CachedAutoFitExtent
		{
			internal double? _height;
			internal double? _width;
		}

		#endregion //CachedAutoFitExtent Class
	}
	#endregion //DataRecordPresenter Class
}
