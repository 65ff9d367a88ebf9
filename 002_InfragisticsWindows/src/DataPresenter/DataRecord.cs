using System;
using System.Collections;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Infragistics.Windows.Helpers;
using Infragistics.Windows.Internal;
using Infragistics.Windows.Controls;
using Infragistics.Windows.DataPresenter.Events;
using System.Text;
using Infragistics.Windows.Automation.Peers.DataPresenter;
using System.ComponentModel.Design.Serialization;
using System.Xml;
using Infragistics.Windows.Editors;
using System.Data;
using System.Collections.Generic;

namespace Infragistics.Windows.DataPresenter
{
	#region DataRecord Class

	/// <summary>
	/// An object of type <see cref="Record"/> that represents a row of data from the grid.
	/// </summary>
	/// <remarks>
	/// <para class="body">Instances of the <see cref="DataRecord"/> object are created for items from the <see cref="DataPresenterBase.DataSource"/>.</para>
	/// </remarks>
	/// <seealso cref="Record"/>
	/// <seealso cref="DataRecordPresenter"/>
	/// <seealso cref="DataRecord.Cells"/>
	/// <seealso cref="DataRecordCollection"/>
	/// <seealso cref="GroupByRecord"/>
	/// <seealso cref="SummaryRecord"/> 
	/// <seealso cref="SummaryRecordCollection"/> 
	/// <seealso cref="Record.Presenter"/> 
	/// <seealso cref="DataPresenterBase.ActiveDataItem"/> 
	/// <seealso cref="DataPresenterBase.ActiveRecord"/> 
	/// <seealso cref="DataPresenterBase.ActiveCell"/> 
	/// <seealso cref="Record.IsActive"/> 
	/// <seealso cref="Record.GetAssociatedRecord()"/>
	public class DataRecord 
		: Record
		, IWeakEventListener
	{
		#region Member Variables

		private FieldLayout.LayoutPropertyDescriptorProvider _propertyDescriptorProvider;
		private ExpandableFieldRecordCollection _expandableFieldRecords;
		private CellCollection _cells;
		private object _dataItem;
		
		
		private object _dataItemForComparison;
		
		private int	_underlyingDataVersion;
		private int _dataItemIndex;
		private bool _isAddRecord;
		private bool _isDataChanged;
		private bool _isDataChangedSinceLastCommitAttempt;
		private bool _isDeleted;
		private bool _beginEditCalled;

		private bool _isHookedToDataItemPropertyChangedEvent;

		private Field _ignoreChangeNotificationsForField;

		private RecordManager.SortGroupVersionTracker _sortGroupVersionTracker;

		private ExpandableFieldRecord.ChildDataTrackingInfo[] _trackingInfos;

		#endregion //Member Variables

		#region Constructor

		internal static DataRecord Create(RecordCollectionBase parentCollection, object listObject, bool isAddRecord, int listIndex)
		{
			RecordManager rcm = parentCollection.ParentRecordManager;
			System.Collections.IEnumerable dataSource = rcm.DataSource;
			DataPresenterBase dp = parentCollection.DataPresenter;

			// Get the datasource from the parent's RecordManager.  We cannot have child records without a DataSource.
			//
			if (dp == null || dataSource == null)
				return null;

			dp.VerifyAccess();

			FieldLayout fl = null;

			// Check the field layouts to see if one matches the type of the listObject.
			//
			FieldLayoutCollection fieldLayouts = dp.FieldLayouts;

			// If the item is itself enumerable, wrap it so that it can be displayed as a record.
			//
			bool containsIEnumerable = false;
			if ( isAddRecord == false 
				&& parentCollection.ParentDataRecord == null
				&& listObject is System.Collections.IEnumerable
				&& listObject is string == false
				&& listObject is System.Xml.XmlNode == false)
			{
				containsIEnumerable = true;
			}

			if (containsIEnumerable)
				listObject = new EnumerableObjectWrapper(listObject as System.Collections.IEnumerable);

			// use the provider from the record manager if we don't have an item
			object listObjectToUse = listObject;
			if (null == listObjectToUse)
			{
				if (isAddRecord)
				{
					// Its possible the recordcollection has an add record, but the data manager has not
					// yet created one, so use the first item to obtain the properties.
					//
					if (null != rcm && !rcm.CanGetPropertiesFromDataSourceWithoutItems &&
						rcm.Unsorted.Count > 0)
						listObjectToUse = rcm.Unsorted[0].DataItem;
				}
			}

			PropertyDescriptorProvider provider = fieldLayouts.GetPropertyDescriptorProvider(listObjectToUse, dataSource);
			if (provider == null)
				return null;

			if (fieldLayouts.Count == 0)
			{
				// If there are no field layouts, then attempt to create one.
				// Note that it is possible that listObject is null, but we can create the 
				// field layout for the generic DataValue object.
				//
				fl = fieldLayouts.GetDefaultLayoutForItem(listObject, dataSource, parentCollection, provider);

				// If we're dealing with the add record and no layout could be created,
				// fall back to the layout of the parent collection.
				//
				if (null == fl && isAddRecord)
					fl = parentCollection.FieldLayout;
			}

			Infragistics.Windows.DataPresenter.Events.AssigningFieldLayoutToItemEventArgs e = new Infragistics.Windows.DataPresenter.Events.AssigningFieldLayoutToItemEventArgs(listObject, dataSource, fl, isAddRecord, dp, parentCollection, provider, listIndex);

			dp.RaiseAssigningFieldLayoutToItem(e);

			fl = e.FieldLayout;
			if (null == fl)
			{
				return null;
			}
			
			if (!fl.AreFieldsInitialized)
				fl.InitializeFields(listObject, dataSource, parentCollection, provider);

			// We should obtain the LayoutPropertyDescriptorProvider from the FieldLayout because that is the thing that does the work
			// of providing different properties if the FieldLayout has sub FieldLayouts which have different properties.
			FieldLayout.LayoutPropertyDescriptorProvider layoutProvider = fl.GetProvider(provider);

			if (layoutProvider == null)
			{
				if (isAddRecord && parentCollection.SparseArray.Count > 0)
				{
					// Bypass any un-generated items and just use the first one we find that is
					// actually a DataRecord.
					//
					DataRecord recordWithProvider = parentCollection.SparseArray.GetItem(0, true) as DataRecord;

					if (null != recordWithProvider)
						layoutProvider = recordWithProvider._propertyDescriptorProvider;
				}

				if (null == layoutProvider)
				{
					return null;
				}
			}

			// IF the field layout is explicitly set, then we expect the underlying
			// list to be compatible.
			//
			if (e.IsFieldLayoutExplicitlySet && false == fl.IsProviderCached(provider) && false == e.FieldLayout.IsListObjectCompatible(listObject, dataSource, true, provider) )
				// the field layout {0} cannot be the field layout because the underlying data cannot be cast to {1}.
				throw new System.ArgumentException(DataPresenterBase.GetString("LE_ArgumentException_27"), "FieldLayout");

			fl.OnDataRecordLoaded();

			// Merge any properties only available at runtime from the node.
			XmlNodePropertyDescriptorProvider xmlProvider = layoutProvider.Provider as XmlNodePropertyDescriptorProvider;
			if ( null != xmlProvider )
			{
				XmlNode node = listObject as XmlNode;
				if ( null != node )
					xmlProvider.MergePropertiesFromNode( node );
			}

			RecordManager.SortGroupVersionTracker sortGroupVersionTracker = rcm.TrackSortGroupVersionNumberChanges(fl);
			DataRecord newRecord = new DataRecord(fl, layoutProvider, parentCollection, listObject, isAddRecord, sortGroupVersionTracker);

			// Initialize the record.
			//
			if (isAddRecord)
				dp.RaiseInitializeTemplateAddRecord(newRecord);

			return newRecord;
		}

		internal static void CreateTemplateDataRecord(FieldLayout fieldLayout, out DataRecord createdTemplateRecord)
		{
			RecordCollectionBase rcb = fieldLayout.DataPresenter.FieldLayouts.TemplateDataRecords;

			createdTemplateRecord = new TemplateDataRecord(fieldLayout, rcb);

			// Don't let it be filtered in the TemplateDataRecords collection.
			createdTemplateRecord._cachedFilterState = Record.FilterState.NeverFilter;

			rcb.AddRecord(createdTemplateRecord);
		}

		private DataRecord(FieldLayout layout, FieldLayout.LayoutPropertyDescriptorProvider provider, RecordCollectionBase parentCollection, object listObject, bool isAddRecord, RecordManager.SortGroupVersionTracker sortGroupVersionTracker)
			: base(layout, parentCollection)
		{
			this._underlyingDataVersion = this.ParentCollection.ParentRecordManager.UnderlyingDataVersion;
			this._propertyDescriptorProvider = provider;
			this._isAddRecord = isAddRecord;

			this._sortGroupVersionTracker = sortGroupVersionTracker;

			this.SetDataItemHelper(listObject);
		}

		internal DataRecord(FieldLayout layout, RecordCollectionBase parentCollection)
			: this(layout, null, parentCollection, null, false, null)
		{

		}
		#endregion //Constructor

		#region Base Class Overrides

		internal override bool CanDelete
		{
			get
			{
				// If this is a templated AddRecord, delete its dataItem
				if (this.IsAddRecord)
					return (this._dataItem != null);

				FieldLayout fl = this.FieldLayout;

				// May not have a valid field layout if the layout is being removed from its parent but we
				// haven't resynchronized yet.
				//
				if (null == fl)
					return false;

				RecordManager rcm = null;

				if (null != this.ParentCollection)
					rcm = this.ParentCollection.ParentRecordManager;

				if (null == rcm)
					return false;
				else
					return fl.AllowDeleteResolved && rcm.DataSourceAllowsDelete;
			}
		}
		internal override RecordCollectionBase ChildRecordsIfNeeded
		{
			get
			{
				return this.GetChildRcdCollection(false);
			}
		}

		internal override RecordCollectionBase ChildRecordsInternal
		{
			get
			{
				return this.ChildRecords;
			}
		}

		internal override void CloneAssociatedRecordSettings(Record associatedRecord, IExportOptions options)
		{
			base.CloneAssociatedRecordSettings(associatedRecord, options);

			DataRecord asRec = associatedRecord as DataRecord;

			if (null != asRec && null != asRec._cells)
				this.Cells.CloneAssociatedCellSettings(asRec.Cells);
		}

		internal override RecordPresenter CreateRecordPresenter()
		{
			return new DataRecordPresenter();
		}

		internal override void EnsureFiltersEvaluated()
		{
			FilterState fs = this._cachedFilterState;

			// every record could be filtered in so we can bypass the entire thing
			if (Record.FilterState.NeverFilter != fs)
			{
				RecordCollectionBase rcb = this.ParentCollection;

				if (null != rcb)
				{
					ViewableRecordCollection cvrc = rcb.ViewableRecords;

					if (null != cvrc && cvrc.EnsureFiltersEvaluated() && (FilterState.CachesFilterCriteria & fs) != 0)
						this.ApplyFiltersHelper();
				}
			}
		}

		#region GetAssociatedRecord

		/// <summary>
		/// Returns the record associated with this record.
		/// </summary>
		public override Record GetAssociatedRecord()
		{
			return this.ParentCollection.ParentRecordManager.GetAssociatedRecordInternal(this);
		}

		#endregion //GetAssociatedRecord

		public override bool HasChildren
		{
			get
			{
				if (!this.HasExpandableFieldRecords)
					return false;

				ExpandableFieldRecordCollection cfrc = this.ChildRecordsIfNeeded as ExpandableFieldRecordCollection;

				if (null == cfrc)
					return false;

				for (int i = 0; i < cfrc.Count; i++)
				{
					ExpandableFieldRecord efr = cfrc[i];

					if (!efr.Field.IsExpandableByDefault || efr.HasChildrenInternal)
						return true;
				}

				return false;
			}
		}

		internal override bool HasChildrenInternal
		{
			get
			{
				return this.HasExpandableFieldRecords;
			}
		}

		internal override bool HasChildData
		{
			get
			{
				if (this.IsExpanded)
					return base.HasChildData;

				// don't return true if the data item doesn't actually have any cell values that are enumerable
				// because otherwise the expansion indicator may appear expanded but no data will be there
				return this.HasExpandableFieldRecords;
			}
		}

		public override bool IsDataRecord
		{
			get
			{
				return false == this.IsAddRecordTemplate;
			}
		}

		internal override bool IsIndexValid
		{
			get
			{
				if (this.IsAddRecordTemplate)
					return true;

				return base.IsIndexValid;
			}
		}

		internal override bool IsOnTopWhenFixed
		{
			get
			{
				if (this.IsAddRecord)
				{
					// We need to use the ViewableRecordCollection of the parent
					// to determine this.
					//
					return this.ParentCollection.ViewableRecords.IsAddRecordOnTop;
				}

				return base.IsOnTopWhenFixed;
			}
		}

		protected internal override bool IsSelectable
		{
			get
			{
				if (this.IsAddRecordTemplate)
					return false;

				return base.IsSelectable;
			}
		}

		public override bool IsSpecialRecord
		{
			get
			{
				return this._isAddRecord;
			}
		}

		internal override bool IsStillValid
		{
			get
			{
				if (this._isDeleted)
					return false;

				return base.IsStillValid;
			}
		}

		internal override void OnAssociatedRecordPresenterChanged()
		{
			// ignore
		}

		/// <summary>
		/// Returns the record type associated for this record.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override RecordType RecordType
		{
			get { return RecordType.DataRecord; }
		}

		internal override bool ShouldCollapseCell(Field field)
		{
			if (null == field || field.Index < 0)
				return false;

			if (this.IsAddRecord)
				return false;

			FieldLayout layout = field.Owner;

			// only need to process if either fields can collapse or if the view
			// logic may need to notify views
			if (null == layout || layout.IsEmptyCellCollapsingSupportedByView == false)
				return false;

			if (false == this.ShouldCollapseEmptyCellsResolved)
				return false;

			if (!field.CollapseWhenEmptyResolved)
				return false;

			bool collapse = false;

			object value = this.GetCellValue(field, CellValueType.EditAsType);

			if (null == value || value is DBNull)
			{
				collapse = true;
			}
			else
			{
				Type valueType = value.GetType();
				Type valueUnderlyingType = Nullable.GetUnderlyingType(valueType) ?? valueType;

				if (valueType == valueUnderlyingType)
				{
					if (valueUnderlyingType == typeof(double) || valueUnderlyingType == typeof(float))
					{
						double number = (double)CoreUtilities.ConvertDataValue(value, typeof(double), null, null);

						collapse = number == 0 || double.IsNaN(number);
					}
					else if (Utilities.IsNumericType(valueUnderlyingType))
					{
						collapse = (new decimal(0).Equals(CoreUtilities.ConvertDataValue(value, typeof(decimal), null, null)));
					}
					else
					{
						string text = value as string ?? value.ToString();

						if (null != text)
							collapse = text.Trim().Length == 0;
					}
				}
			}

			return collapse;
		}

		// the data rows will not collapse empty cells unless the logic is overridden
		// to return true
		//
		public override bool ShouldCollapseEmptyCellsResolved
		{
			get
			{
				FieldLayout fl = this.FieldLayout;

				if (null == fl)
					return false;

				if (false == fl.IsEmptyCellCollapsingSupportedByView)
					return false;

				if (this.IsSpecialRecord)
					return false;

				bool collapse = false;
				bool? shouldCollapse = this.ShouldCollapseEmptyCells;

				if (shouldCollapse != null)
				{
					collapse = this.ShouldCollapseEmptyCells.Value;
				}
				else if (null != fl.DataPresenter)
				{
					ViewBase view = fl.DataPresenter.CurrentViewInternal;

					if (null != view)
						collapse = view.DefaultShouldCollapseEmptyCells;
				}

				return collapse;
			}
		}
		

		internal override void SortChildren()
		{

		}

		internal override bool ToggleContainingCardCollapsedState(bool addToUndo)
		{
			DataPresenterBase dp = this.DataPresenter;

			if (null == dp)
				return false;

			if (this.IsContainingCardCollapsed != null)
			{
				this.IsContainingCardCollapsed = !this.IsContainingCardCollapsed;
			}
			else if (null != this.FieldLayout && null != this.FieldLayout.DataPresenter &&
				null != this.FieldLayout.DataPresenter.CurrentViewInternal)
			{
				this.IsContainingCardCollapsed = !this.FieldLayout.DataPresenter.CurrentViewInternal.DefaultShouldCollapseCards;
			}
			else
			{
				this.IsContainingCardCollapsed = null;
			}

			return true;
		}

		internal override bool ToggleContainingCardEmptyCellsCollapsedState(bool addToUndo)
		{
			DataPresenterBase dp = this.DataPresenter;

			if (null == dp)
				return false;

			if (this.ShouldCollapseEmptyCells != null)
			{
				this.ShouldCollapseEmptyCells = null;
			}
			else if (null != this.FieldLayout && null != this.FieldLayout.DataPresenter &&
				null != this.FieldLayout.DataPresenter.CurrentViewInternal)
			{
				this.ShouldCollapseEmptyCells = !this.FieldLayout.DataPresenter.CurrentViewInternal.DefaultShouldCollapseEmptyCells;
			}
			else
			{
				this.ShouldCollapseEmptyCells = null;
			}

			return true;
		}

		/// <summary>
		/// Returns a string representing this instance.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("DataRecord- ");
			sb.Append(this.DataItemIndex.ToString());

			if (this._isDeleted)
			{
				sb.Append(" --- Deleted --- ");
			}
			else
			{
				Field primaryField = null;
				FieldLayout layout = this.FieldLayout;

				if (layout != null)
					primaryField = layout.PrimaryField;

				// If we have a primary field, get the value for it.
				//
				if (primaryField != null)
				{
					sb.Append(" ");
					sb.Append(primaryField.Name);
					sb.Append(": ");
					object data = this.GetCellValue(primaryField, true);

					if (data == null)
					{
						sb.Append("[null]");
					}
					else
					{
						sb.Append(data.ToString());
					}
				}
			}

			return sb.ToString();
		}

		internal override ViewableRecordCollection ViewableChildRecordsIfNeeded
		{
			get
			{
				if (this._expandableFieldRecords == null)
				{
					FieldCollection fields = this.FieldLayout.Fields;
					int count = fields.ExpandableFieldsCount;

					if (count < 1)
						return null;
				}
				
				return this.ViewableChildRecords;
			}
		}

		#endregion //Base Class Overrides

		#region Public Properties

		#region Cells
		/// <summary>
		/// A collection of <see cref="Cell"/> objects.
		/// </summary>
		/// <remarks>
		/// <p class="body">Implements the ItemsControl's "Items" semantics.</p>
		/// </remarks>
		/// <seealso cref="Cell"/>
		public CellCollection Cells
		{
			get
			{
				if (this._cells == null)
					this._cells = this.CreateCellCollection();

				return this._cells;
			}
		}
		#endregion //Cells

		#region ChildRecords

		/// <summary>
		/// A collection of child records created by the expandable <see cref="Field"/>
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ExpandableFieldRecordCollection ChildRecords
		{
			get
			{
				return this.GetChildRcdCollection(true);
			}
		}
		#endregion //ChildRecords

		#region DataItem
		/// <summary>
		/// The data item associated with this record.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public object DataItem
		{
			get
			{
				// For records with unbound fields and/or bindable style sources,
				// WPF databinding ensures that the dataItem property
				// gets refreshed if the list has changed.  For non-bound
				// cell values, this data item may not be refreshed,
				// because the databinding does not contain an indexer.
				// So we must implement a lazy refresh of the object.
				if (this._dataItem == null
					|| this._underlyingDataVersion != this.ParentCollection.ParentRecordManager.UnderlyingDataVersion)
				{

					if (!this._isAddRecord && !_isDeleted)
					{
						System.Collections.IList list = this.ParentCollection.ParentRecordManager.List;

						if (list != null)
						{
							int index = this.DataItemIndex;

							this._underlyingDataVersion = this.ParentCollection.ParentRecordManager.UnderlyingDataVersion;

							if (index >= 0 && index < list.Count)
								this.SetDataItemHelper(list[index]);
						}
					}
				}

				return this._dataItem;
			}
		}

		#endregion //DataItem

		#region DataItemIndex
		/// <summary>
		/// Gets the index of the dataitem that this record manages. 
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int DataItemIndex
		{
			get
			{
                if (this._isDeleted)
					return -1;

				if (this.IsAddRecord && this._dataItem == null)
					return -1;

				// If we updated the index in a previous call, verify this is a correct
				// index.  This will not be the case if the list changed.
				DataRecordCollection unsorted = this.ParentCollection.ParentRecordManager.UnsortedInternalVerify;

				// if we have a previous index then see if we're still at that same index
				if (this._dataItemIndex >= 0 && this._dataItemIndex < unsorted.Count
					&& (unsorted.SparseArray.GetItem(this._dataItemIndex, false) == this))
				{
					return this._dataItemIndex;
				}

				// re-get it from the collection
				this._dataItemIndex = unsorted.IndexOf(this);

				return this._dataItemIndex;
			}
		}

		#endregion //DataItemIndex

		#region DataError

		/// <summary>
		/// Returns an error message indicating what is wrong with this object. The default is an empty string.
		/// </summary>
		/// <seealso cref="IDataErrorInfo"/>
		public object DataError
		{
			get
			{
				FieldLayout fl = this.FieldLayout;

				if (null != fl)
				{
					if (SupportDataErrorInfo.RecordsOnly == fl.SupportDataErrorInfoResolved ||
						SupportDataErrorInfo.RecordsAndCells == fl.SupportDataErrorInfoResolved )
					{
						IDataErrorInfo dei = this.GetDataErrorInfo();

						if (null != dei)
							return dei.Error;
					}
				}

				return null;
			}
		}

		/// <summary>
		/// Returns true if the DataError is not null or empty.
		/// </summary>
		public bool HasDataError
		{
			get { return !GridUtilities.IsNullOrEmpty(this.DataError); }
		}

		#endregion //DataError

		#region HasExpandableFieldRecords
		/// <summary>
		/// Indicates whether the record has any child records (Enumerable fields) to display..
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool HasExpandableFieldRecords
		{
			get
			{
				if (null != this._expandableFieldRecords && this._expandableFieldRecords.Count > 0)
					return true;

                return this.FieldLayout.Fields.ExpandableFieldsCount > 0;
			}
		}
		#endregion //HasExpandableFieldRecords

		#region IsAddRecord

		/// <summary>
		/// Readonly property specifying whether this record is an "Add record".
		/// </summary>
		public bool IsAddRecord
		{
			get
			{
				return this._isAddRecord;
			}
		}

		#endregion //IsAddRecord	

		#region IsCellAllocated

		/// <summary>
		/// Returns true if the <see cref="Cell"/> has been created for the specified <see cref="Field"/>.
		/// </summary>
		/// <param name="field">The <see cref="Field"/> for the cell to search for.</param>
		/// <returns>True if a <see cref="Cell"/> has been allocated for the <see cref="Field"/></returns>
		/// <seealso cref="Cell"/>
		public bool IsCellAllocated(Field field)
		{
			if (this._cells == null)
				return false;

			return this._cells.IsCellAllocated(field);
		}

		/// <summary>
		/// Returns true if the <see cref="Cell"/> has been created for the specified <see cref="Field.Index"/>.
		/// </summary>
		/// <param name="index">The index of the <see cref="Field"/> for the cell to search for.</param>
		/// <returns>True if a <see cref="Cell"/> has been allocated for the <see cref="Field"/></returns>
		/// <seealso cref="Cell"/>
		public bool IsCellAllocated(int index)
		{
			if (this._cells == null)
				return false;

			return this._cells.IsCellAllocated(index);
		}

		#endregion //IsCellAllocated	

		#region IsDataChanged

		/// <summary>
		/// Returns a value indicating whether the record or any cell in the record contains unsaved data changes.
		/// </summary>
		public bool IsDataChanged
		{
			get
			{
				if (this._isDataChanged == true)
					return true;

				Cell ce = this.DataPresenter.ActiveCell;

				if (ce != null && ce.Record == this && ce.IsDataChanged == true)
					return true;

				return false;
			}
		}

		#endregion IsDataChanged

		#region IsDeleted

		/// <summary>
		/// Readonly property specifying whether this record has been deleted.
		/// </summary>
		public bool IsDeleted
		{
			get
			{
				return this._isDeleted;
			}
		}

		#endregion //IsDeleted

		#region IsFilteredOut
		/// <summary>
		/// Indicates if the record has been filtered out via <see cref="RecordFilterCollection"/> instances registered with the parent <see cref="Record.ParentCollection"/>
		/// </summary>

		public bool? IsFilteredOut
		{
			get
			{
				return this.InternalIsFilteredOutNullable_Verify;
			}
		}
		#endregion //IsFilteredOut

		#endregion //Public Properties	

		#region Internal Properties

		#region CellsIfAllocated

		internal CellCollection CellsIfAllocated
		{
			get { return this._cells; }
		}

		#endregion //CellsIfAllocated	

		#region ChildRecordsIfAllocated

		internal ExpandableFieldRecordCollection ChildRecordsIfAllocated
		{
			get { return this._expandableFieldRecords; }
		}

		#endregion //ChildRecordsIfAllocated

		#region DataItemForComparison

		internal object DataItemForComparison
		{
			get
			{
				if (null == this._dataItem)
					return null;

				if (null != this._dataItemForComparison)
					return this._dataItemForComparison;

				this._dataItemForComparison = GetObjectForRecordComparision(this._dataItem);

				return this._dataItemForComparison;
			}
		}

		#endregion //DataItemForComparison

		#region DataItemInternal

		internal object DataItemInternal
		{
			get { return this._dataItem; }
		}

		#endregion //DataItemInternal

		#region IgnoreChangeNotificationsForField

		internal Field IgnoreChangeNotificationsForField
		{
			set { this._ignoreChangeNotificationsForField = value; }
		}

		#endregion //IgnoreChangeNotificationsForField

		#region IsAddRecordTemplate

		internal bool IsAddRecordTemplate
		{
			get
			{
				if (false == this._isAddRecord)
					return false;

				return (null == this._dataItem);
			}
		}

		#endregion //IsAddRecordTemplate	
    
		#region FirstDisplayedCell

		internal Cell FirstDisplayedCell
		{
			get
			{
				Field firstField = this.FirstDisplayedField;

				if (null == firstField)
					return null;

				return this.Cells[firstField];
			}
		}
		#endregion //FirstDisplayedCell

		#region FirstDisplayedField

		internal Field FirstDisplayedField
		{
			get
			{
				FieldLayoutTemplateGenerator styleGenerator = this.FieldLayout.StyleGenerator;

				if (null == styleGenerator)
					return null;

				return styleGenerator.GridFieldMap.GetFirstField();
			}
		}
		#endregion //FirstDisplayedField	
    
		#region Ordering

		#region LastDisplayedCell

		internal Cell LastDisplayedCell
		{
			get
			{
				Field lastField = this.LastDisplayedField;

				if (null == lastField)
					return null;

				return this.Cells[lastField];
			}
		}
		#endregion //LastDisplayedCell
    
		#region LastDisplayedField

		internal Field LastDisplayedField
		{
			get
			{
				FieldLayoutTemplateGenerator styleGenerator = this.FieldLayout.StyleGenerator;

				if (null == styleGenerator)
					return null;

				return styleGenerator.GridFieldMap.GetLastField();
			}
		}
		#endregion //LastDisplayedField	
    
		#endregion //Ordering

		#region PropertyDescriptorProvider

		internal FieldLayout.LayoutPropertyDescriptorProvider PropertyDescriptorProvider
		{
			get
			{
				return this._propertyDescriptorProvider;
			}
		}
		#endregion //PropertyDescriptorProvider

		#region SortIndex
		internal int SortIndex
		{
			get
			{
				return this.ParentCollection.ParentRecordManager.Sorted.IndexOf(this);
			}
		}
		#endregion //SortIndex

		#endregion //Internal Properties

		#region Public Methods

		#region CancelUpdate

		/// <summary>
		/// Discards any data changes to this record.
		/// </summary>
		/// <seealso cref="Update"/>
		public bool CancelUpdate()
		{
			if (this.IsDataChanged == false)
				return true;

			RecordUpdateCancelingEventArgs e = new RecordUpdateCancelingEventArgs(this);
			DataPresenterBase dp = this.DataPresenter;

			dp.RaiseRecordUpdateCanceling(e);

			if (e.Cancel)
				return false;


			this.CancelEdit();

			// fire the after event
			dp.RaiseRecordUpdateCanceled(new RecordUpdateCanceledEventArgs(this));

			return true;
		}

		#endregion //CancelUpdate	
    
		#region GetCellIfAllocated

		/// <summary>
		/// Returns the cell associated with the specified field if it has already been allocated. If the cell has not 
		/// been allocated, null is returned.
		/// </summary>
		/// <param name="field">The field whose cell should be returned.</param>
		/// <returns></returns>
		public Cell GetCellIfAllocated(Field field)
		{
			if (null == this._cells)
				return null;

			return this._cells.GetCellIfAllocated(field);
		}

		#endregion //GetCellIfAllocated

		#region GetCellText

		/// <summary>
		/// Returns the text representation of the value of the specified field.
		/// </summary>
		/// <param name="field">Field for which the value should be returned</param>
		/// <returns>Returns a text representation of the value of the specified field. Uses the field's converter parameter, field mask and culture as appropriate.</returns>
		/// <seealso cref="Field.Converter"/>
		/// <seealso cref="Field.ConverterCulture"/>
		/// <seealso cref="Field.ConverterParameter"/>
		/// <seealso cref="GetCellValue(Field)"/>
		public string GetCellText(Field field)
		{
			return CellTextConverterInfo.ConvertCellValue(this, field);
		}

		#endregion //GetCellText	
    
		#region GetCellValue

		/// <summary>
		/// Returns the raw value of the specified field.
		/// </summary>
		/// <param name="field">Field for which the value should be returned</param>
		public object GetCellValue(Field field)
		{
			return this.GetCellValue(field, false);
		}

		/// <summary>
		/// Returns the value of the specified field.
		/// </summary>
		/// <param name="field">Field for which the value should be returned</param>
		/// <param name="useConverter">If true, then the value returned is that which has been converted via the field's converter and the field's converter parameter</param>
		public virtual object GetCellValue(Field field, bool useConverter)
		{
			if (null == field)
				throw new System.ArgumentNullException("Field");

			FieldLayout fl = this.FieldLayout;

			if (field.Owner != fl)
				throw new System.ArgumentException(DataPresenterBase.GetString("LE_ArgumentException_28"));

			object val = GetCellValueHelper(field);

			if (useConverter)
				return field.ConvertValue(val, this);

			return val;
		}

		/// <summary>
		/// Returns the value of the specified field either in its natural data type or its edit as type.
		/// </summary>
		/// <param name="field">Field for which the value should be returned</param>
		/// <param name="cellValueType">Whether the result should be in the field's native data type or its edit as type.</param>
		/// <seealso cref="Field.EditAsType"/>
		public virtual object GetCellValue(Field field, CellValueType cellValueType)
		{
			if (null == field)
				throw new System.ArgumentNullException("Field");

			if (field.Owner != this.FieldLayout)
				throw new System.ArgumentException(DataPresenterBase.GetString("LE_ArgumentException_28"));

			switch (cellValueType)
			{
				case CellValueType.Raw:
					return this.GetCellValue(field, false);
				case CellValueType.Converted:
					return this.GetCellValue(field, true);
				case CellValueType.EditAsType:
					{
						Type editAsType = field.EditAsTypeResolvedUnderlying;
						object value = this.GetCellValue(field, true);

						// check to see if the data type is the edit as type
						if (editAsType == field.DataTypeUnderlying)
							return value;

						return CoreUtilities.ConvertDataValue(value, editAsType, field.ConverterCultureResolved, null);
					}
				default:
					throw new ArgumentOutOfRangeException("cellValueType");
			}
		}

		private object GetCellValueHelper(Field field)
		{
			try
			{
				// if this is the add record template, return what would
				// be set on the record
				if (this.IsAddRecordTemplate)
					return this.ParentCollection.ParentRecordManager.GetAddRecordCellData(field);

				if (field.IsUnbound)
				{
					return ((UnboundCell)this.Cells[field]).ValueInternal;
				}
				else
				{
					FieldLayout.LayoutPropertyDescriptorProvider provider = this.PropertyDescriptorProvider;

					if (null != provider)
					{
						FieldLayout.FieldDescriptor pi = provider.GetFieldDescriptor(field);

						if (pi != null)
							return pi.PropertyDescriptor.GetValue(this.DataItem);
					}
				}

				return null;
			}
			catch (Exception ex)
			{
				this.DataPresenter.RaiseDataError(this, field, ex, 
					DataErrorOperation.CellValueGet, DataPresenterBase.GetString("DataError_GettCellValue"), true);
				return null;
			}
		}

		#endregion //GetCellValue	

		#region GetCellDataError
		/// <summary>
		/// Returns the Data error for the specified field.
		/// </summary>
		/// <param name="field">The field for which to returns its <see cref="IDataErrorInfo"/> message</param>
		/// <returns>The data error of the specified field.</returns>
		public object GetCellDataError(Field field)
		{
			if (field.SupportDataErrorInfoResolved)
			{
				if (!field.IsUnbound)
				{
					IDataErrorInfo dei = this.GetDataErrorInfo();

					if (null != dei)
						return dei[field.Name];
				}
				else if (this.IsDataRecord)
				{
					UnboundCell cell = this.Cells[field] as UnboundCell;

					if (null != cell)
						return cell.DataErrorInternal;
				}
			}

			return null;
		}
		#endregion //GetCellDataError

		#region GetCellHasDataError
		/// <summary>
		/// Returns true if the cell currently has a non-empty <see cref="IDataErrorInfo"/> message.
		/// </summary>
		/// <param name="field">The field to check for an <see cref="IDataErrorInfo"/> message</param>
		/// <returns>True if there was a non-empty error for the cell.</returns>
		public bool GetCellHasDataError(Field field)
		{
			// check the cell's data error info member to see if we have anything to report
			object dataError = this.GetCellDataError(field);
			return GridUtilities.IsNullOrEmpty(dataError) == false;
		}
		#endregion //GetCellHasDataError

		#region GetDataValueHistory

		/// <summary>
		/// Returns the history of the <see cref="DataValueInfo"/> entries for all value changes by the user for a given field.
		/// </summary>
		/// <param name="fieldName">The name of the field whose value history is to be returned</param>
		/// <returns>The list of <see cref="DataValueInfo"/> entries or null if the field does not have value change notifications enabled, if the field is not a valid field for the underlying field layout.</returns>
		/// <seealso cref="ResetDataValueHistory(string)"/>
		public System.Collections.Generic.IList<DataValueInfo> GetDataValueHistory(string fieldName)
		{
			if (string.IsNullOrEmpty(fieldName))
				throw new ArgumentNullException("fieldName");

			if(null == this.FieldLayout)
				return null;

			Field field = this.FieldLayout.Fields[fieldName];

			if(null != field)
				return this.GetDataValueHistory(field);

			return null;
		}
		#endregion //GetDataValueHistory
    
		#region GetDataValueHistory(Field)

		/// <summary>
		/// Returns the history of the <see cref="DataValueInfo"/> entries for all value changes by the user for a given field.
		/// </summary>
		/// <param name="field">The field whose value history is to be returned</param>
		/// <returns>The list of DataValueInfo entries or null if the field does not have value change notifications enabled.</returns>
		/// <seealso cref="ResetDataValueHistory(Field)"/>
		public System.Collections.Generic.IList<DataValueInfo> GetDataValueHistory(Field field)
		{
			if(null == field)
				throw new ArgumentNullException("field");

			Cell cell = this.GetCellIfAllocated(field);

			if (null != cell && field.DataValueChangedNotificationsActiveResolved)
				return cell.DataValueInfoHistoryCache;

			return null;
		}
		#endregion //GetDataValueHistory(Field)

		#region GetExportValue

		/// <summary>
		/// Returns the value of the specified field which should be used in exports.
		/// </summary>
		/// <param name="field">Field for which the value should be returned</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public object GetExportValue(Field field)
		{
			CellTextConverterInfo converter = CellTextConverterInfo.GetCachedConverter(field);

			if (null != converter && converter.ShouldExportText)
				return converter.ConvertCellValue(this);

			return this.GetCellValue(field, CellValueType.EditAsType);
		}

		#endregion //GetExportValue	
    
		#region RefreshCellValue

		/// <summary>
		/// Updates the value of the specified cell.
		/// </summary>
		/// <param name="field">The Field whose value should be re-obtained.</param>
		public void RefreshCellValue(Field field)
		{
			GridUtilities.ValidateNotNull(field, "field");

			if (field.Owner == null || field.Owner != this.FieldLayout)
				return;

			this.RefreshCellValue(field, false);
		}

		#endregion //RefreshCellValue	
    
		#region RefreshFilters

		/// <summary>
		/// Ensures that the record is associated with the record filter as specified on the record collection and the field layout's <see cref="FieldLayout.RecordFilters"/> collection.
		/// </summary>
		public void RefreshFilters()
		{
			// move implementation to helper so we can call it internally
			this.ApplyFiltersHelper();
		}
		#endregion //RefreshFilters

		#region ResetDataValueHistory

		/// <summary>
		/// Clears the cached history of the <see cref="DataValueInfo"/> entries for the value changes for all visible fields. Optionally can also reset the history for ChildRecords.
		/// </summary>
		/// <param name="recursive">True to clear the history for ChildRecords (i.e. all of the fields with expandable cell value type)</param>
		/// <seealso cref="GetDataValueHistory(Field)"/>
		public void ResetDataValueHistory(bool recursive)
		{
			if (null == this.FieldLayout)
				return;

			FieldCollection fields = this.FieldLayout.Fields;

			foreach (Field field in fields)
			{
				this.ResetDataValueHistory(field);
			}

			if (recursive && null != this.ChildRecords)
			{
				foreach (ExpandableFieldRecord efr in this.ChildRecords)
				{
					RecordManager rm = efr.ChildRecordManagerIfAllocated;

					if (null != rm)
						rm.ResetDataValueHistory(recursive);
				}
			}
		}

		/// <summary>
		/// Clears the cached history of the <see cref="DataValueInfo"/> entries for the value changes for the specified field (if present).
		/// </summary>
		/// <param name="fieldName">The name of the field whose value history is to be cleared</param>
		/// <seealso cref="GetDataValueHistory(string)"/>
		public void ResetDataValueHistory(string fieldName)
		{
			if (string.IsNullOrEmpty(fieldName))
				throw new ArgumentNullException("fieldName");

			if(null == this.FieldLayout)
				return;

			Field field = this.FieldLayout.Fields[fieldName];

			if (null != field)
			{
				this.ResetDataValueHistory(field);
			}
		}

		/// <summary>
		/// Clears the cached history of the <see cref="DataValueInfo"/> entries for the value changes for the specified field.
		/// </summary>
		/// <param name="field">The field whose value history is to be cleared</param>
		/// <seealso cref="GetDataValueHistory(Field)"/>
		public void ResetDataValueHistory(Field field)
		{
			if (null == field)
				throw new ArgumentNullException("field");

			Cell cell = this.GetCellIfAllocated(field);

			if (null != cell)
			{
				cell.ClearDataValueChangedHistory(!field.DataValueChangedNotificationsActiveResolved);
			}
		}
		#endregion //ResetDataValueHistory

		#region SetCellValue

		/// <summary>
		/// Sets the value of the specified field.
		/// </summary>
		public void SetCellValue(Field field, object value)
		{
			this.SetCellValue(field, value, false);

			return;
		}

		/// <summary>
		/// Sets the value of the specified field.
		/// </summary>
		public bool SetCellValue(Field field, object value, bool useConverter)
		{
			return this.SetCellValue( field, value, useConverter, false);
		}

		/// <summary>
		/// Sets the value of the specified field.
		/// </summary>

		public bool SetCellValue(Field field, object value, bool useConverter, bool addToUndo) 
		{
			return this.SetCellValue( field, value, useConverter, addToUndo, false, UndoValueMissing, false);
		}

		internal static object UndoValueMissing = new object();

		internal bool SetCellValue(Field field, object value, bool useConverter, bool addToUndo, bool suppressErrorDialog, object undoValue, bool isCommittingEdit)
		{
			if (addToUndo)
			{
				DataPresenterBase dp = this.DataPresenter;

				if (null != dp && dp.IsUndoEnabled)
				{
					SingleCellValueAction action = new SingleCellValueAction(value, useConverter, this, field, undoValue, isCommittingEdit);

					return dp.History.PerformAction(action, null);
				}
			}

			DataErrorInfo errorInfo;
			bool retVal = this.SetCellValue(field, value, useConverter, out errorInfo);

			if (null != errorInfo)
			{
				DataPresenterBase dp = this.DataPresenter;

				if (null != dp)
					dp.RaiseDataError(errorInfo, suppressErrorDialog);
			}

			return retVal;
		}

		internal virtual bool SetCellValue(Field field, object value, bool useConverter, out DataErrorInfo errorInfo)
		{
			if (null == field)
				throw new System.ArgumentNullException("Field");

			if (field.Owner != this.FieldLayout)
				throw new System.ArgumentException(DataPresenterBase.GetString("LE_ArgumentException_28"));

			errorInfo = null;
			object newValue = value;

			// Convert the value if the useConverter flag is true. Otherwise, just coerce it to the
			// proper type.
			if (useConverter && field.Converter != null)
				newValue = field.Converter.ConvertBack(value, field.DataType, field.GetConverterParameterResolved(this), field.ConverterCultureResolved);
			else
				newValue = CoreUtilities.ConvertDataValue(newValue, field.DataType, field.ConverterCultureResolved, null);

			object currentValue = this.GetCellValue(field, false);

			// if we aren't really setting a new value then bail out
			//
			if (object.Equals(newValue, currentValue))
				return true;

			Cell ce = this.GetCellIfAllocated(field);

			object oldValue = currentValue;

			bool fireDataChangedState = false;

			DataPresenterBase dp = field.Owner.DataPresenter;

			try
			{
				// only perform the cell updating for real records
				if (null != this.DataItem)
				{
					// Raise the CellUpdating event.
					//
					Infragistics.Windows.DataPresenter.Events.CellUpdatingEventArgs e = new Infragistics.Windows.DataPresenter.Events.CellUpdatingEventArgs(this, field);

					dp.RaiseCellUpdating(e);

					//The Cell Updating event was cancelled.
					//
					if (e.Cancel == true)
						return false;
				}

				this.IgnoreChangeNotificationsForField = field;

				// If the record data item is not present, this is the template add-record.
				// In this case we should store the new value, but not spur any changes nor
				// validate data error info, as the data has not been entered yet.
				//
				if (this.IsAddRecordTemplate)
				{
					this.ParentCollection.ParentRecordManager.SetAddRecordCellData(field, newValue);
				}
				else
				{
					// Suspend the initialization so that the record can refresh without visually updating
					//
					bool recordInitialized = dp.SuspendInitializeRecordFor(this);

					if (!recordInitialized)
						fireDataChangedState = true;

					if (field.IsUnbound)
					{
						if (null == ce)
							ce = this.Cells[field];

						((UnboundCell)ce).ValueInternal = newValue;
					}
					else
					{
						FieldLayout.FieldDescriptor pi = this.PropertyDescriptorProvider.GetFieldDescriptor(field);

						// Set the value to the underlying PropertyDescriptor.				
						if (pi != null)
						{
							this.BeginEdit();

							System.ComponentModel.PropertyDescriptor pd = pi.PropertyDescriptor;

							// When dealing with a ValuePropertyDescriptor,
							// we should make sure the list isn't read-only.
							//
							if (pd is ValuePropertyDescriptor)
							{
								// make sure the changes are set if the underlying list supports it
								IList list = this.ParentCollection.ParentRecordManager.List;

								if (null != list && false == list.IsReadOnly)
								{
									int dataIndex = this.DataItemIndex;

									if (dataIndex >= 0 && dataIndex < list.Count)
									{
										list[dataIndex] = newValue;

										// Have to clear the data item cache or it will return the old value.
										//
										this.RefreshDataItem();
									}
									else
									{
										errorInfo = new DataErrorInfo(
											this, field, null, DataErrorOperation.CellValueSet, DataPresenterBase.GetString( "LE_ValueProperty_InvalidIndex" ) );

										return false;
									}
								}
								else
								{
									if ( null != list && list.IsReadOnly )
									{
										errorInfo = new DataErrorInfo(
										this, field, null, DataErrorOperation.CellValueSet, DataPresenterBase.GetString( "LE_ValueProperty_ListIsReadOnly" ) );
									}

									return false;
								}
							}
							else
							{
								pd.SetValue(this.DataItem, newValue);
							}
                            
							if (null != ce)
							{
								ce.InternalSetDataChanged(true);
							}
							else
							{
								this.InternalSetDataChanged(true);
							}
						}
						else
							return false;
					}
				}

				RecordManager rm = this.RecordManager;

				if (null != rm)
					rm.OnDataChanged(DataChangeType.CellDataChange, this, field);

				// If we have a cell, notify it of the value change (which should 
				// raise notifcations
				//
				if (null != ce)
				{
					ce.RaiseAutomationValueChanged(oldValue, ce.ConvertedValue);

					if (false == ce.IsUnbound)
						ce.RaiseValueChangedNotifications();
				}

				// Make sure the associated cell value presenter is synchronized with the underlying value.
				CellValuePresenter cvp = CellValuePresenter.FromRecordAndField(this, field);

				if (null != cvp)
					cvp.SetValueInternal(this.GetCellValue(field, CellValueType.EditAsType), false);

				// Update the record's data error info, as well as all cells.  
				//
				this.RefreshDataErrorInfo(field, false, true);

				// Raise the CellUpdated event.
				//
				if (null != this.DataItem)
					dp.RaiseCellUpdated(new Infragistics.Windows.DataPresenter.Events.CellUpdatedEventArgs(this, field));

				return true;
			}
			catch (Exception ex)
			{
				this.IgnoreChangeNotificationsForField = null;

				if (fireDataChangedState)
				{
					dp.ResumeInitializeRecordFor(this);
					fireDataChangedState = false;
				}

				errorInfo = new DataErrorInfo(
					this, field, ex, DataErrorOperation.CellValueSet, DataPresenterBase.GetString( "DataError_UpdateCellValue" ) );

				return false;
			}
			finally
			{
				this.IgnoreChangeNotificationsForField = null;

				if (fireDataChangedState)
				{
					dp.ResumeInitializeRecordFor(this);

					// fire the initialize code, indicating whether the field is involved in sorting
					//
					this.FireInitializeRecord(true, field.SortStatus != SortStatus.NotSorted);
				}
			}
		}

		#endregion //SetCellValue

		#region Update

		/// <summary>
		/// Notifies the <see cref="DataPresenterBase"/>object that changes in this record should be applied.
		/// </summary>
		/// <remarks>Fires events that give the client a chance to cancel the update.</remarks>
		/// <seealso cref="CancelUpdate"/>
		public bool Update()
		{
			DataErrorInfo errorInfo;
			bool retVal = this.Update(out errorInfo);

			if (null != errorInfo)
			{
				DataPresenterBase dp = this.DataPresenter;

				if (null != dp)
					dp.RaiseDataError(errorInfo);
			}

			return retVal;
		}

		internal virtual bool Update(out DataErrorInfo errorInfo)
		{
			errorInfo = null;

			if (this.IsDataChanged == false)
				return true;

			// Create events to ensure the record is valid before updating the record.
			//
			Infragistics.Windows.DataPresenter.Events.RecordUpdatingEventArgs e = new Infragistics.Windows.DataPresenter.Events.RecordUpdatingEventArgs(this);

			this.DataPresenter.RaiseRecordUpdating(e);

			switch (e.Action)
			{
				case RecordUpdatingAction.CancelUpdateRetainChanges:
					return false;
				case RecordUpdatingAction.CancelUpdateDiscardChanges:
					this.CancelUpdate();
					return false;
				default:
					// Call down to commit the changes with the datasource.
					//  
					bool success = this.CommitChanges(out errorInfo);

					if (success)
					{
						// Raise the RecordUpdated event.
						//
						this.DataPresenter.RaiseRecordUpdated(new Infragistics.Windows.DataPresenter.Events.RecordUpdatedEventArgs(this));
					}

					return success;
			}
		}

		#endregion //Update

		#endregion //Public Methods	
    
		#region Internal Methods	

		#region ApplyFiltersHelper

		internal void ApplyFiltersHelper()
		{
			RecordManager rm = this.RecordManager;
			this.ApplyFiltersHelper(null != rm ? rm.RecordFiltersResolved : null, true);
		}

		internal void ApplyFiltersHelper(ResolvedRecordFilterCollection filters, bool raiseNotifications)
		{
			if (FilterState.NeverFilter != this._cachedFilterState && !this.IsAddRecord && false == this.IsAddRecordTemplate)
			{
				if (this.IsDataRecord)
				{
					bool? isFilteredIn = null != filters ? filters.MeetsCriteria(this) : null;

					FilterState newState = isFilteredIn == null ? FilterState.Unknown :
						isFilteredIn.Value == true ? FilterState.FilteredIn : FilterState.FilteredOut;

					this.InternalSetFilterState(newState, raiseNotifications);
				}
				else
				{
					this._cachedFilterState = FilterState.NeverFilter;
				}
			}
		}

		#endregion //ApplyFiltersHelper	
    
		#region BeginEdit

		internal void BeginEdit()
		{

			object item = this.DataItem;

			if (null != item)
			{
				EditableCollectionViewProxy editableView = this.ParentCollection.ParentRecordManager.EditableCollectionView;

				if (null != editableView)
				{
					editableView.EditItem(item);
				}
				else
				{
					IEditableObject editable = item as IEditableObject;

					if (null != editable)
						editable.BeginEdit();
				}
			}

			this._beginEditCalled = true;
		}

		#endregion //BeginEdit	
    
		#region CancelEdit
		internal void CancelEdit()
		{
			// if we're in edit mode for the active record then we'll need to end edit mode on the cell
			bool leaveAddRecordActive = this.IsActive;

			if (leaveAddRecordActive)
			{
				Cell activeCell = this.DataPresenter.ActiveCell;

				if (null != activeCell && activeCell.IsInEditMode)
					activeCell.EndEditMode(false, true);
			}

			object dataItem = this._dataItem;
			bool isAddRecordWithItem = this._isAddRecord && this._dataItem != null;
			IEditableObject editObject = this.DataItem as IEditableObject;

			// We need to get the index before we cancel the new because it may 
			// adjust the indexes of the items.
			//
			int cacheIndex = this.DataItemIndex;

			if (isAddRecordWithItem)
			{
				this.SetDataItemHelper(null);
			}

			EditableCollectionViewProxy editableView = this.ParentCollection.ParentRecordManager.EditableCollectionView;

			if (null != editableView)
			{
				if (editableView.IsAddingNew && editableView.CurrentAddItem == dataItem)
				{
					editableView.CancelNew();
				}
				else if (editableView.CanCancelEdit && editableView.IsEditingItem && editableView.CurrentEditItem == dataItem)
				{
					editableView.CancelEdit();
				}
			}
			else
			{
				bool cancelled = false;

				if (isAddRecordWithItem)
				{
					IList list = this.ParentCollection.ParentRecordManager.List;
					ICancelAddNew cancelAddNew = list as ICancelAddNew;

					if (null != cancelAddNew)
					{
						if (cacheIndex >= 0 && cacheIndex < list.Count)
						{
							cancelAddNew.CancelNew(cacheIndex);
							cancelled = true;
						}
					}
				}

				if (!cancelled)
				{
					if (null != editObject && this._beginEditCalled)
						editObject.CancelEdit();
				}
			}

			RecordManager rcm = this.RecordManager;

			// if we were calling cancel on an add record and we were already
			// using the underlying item then remove it from the underlying list.
			//
			if (isAddRecordWithItem && dataItem != null)
			{
				if (null == editObject || this.ParentCollection.SparseArray.Contains(this))
				{
					IList list = this.ParentCollection.ParentRecordManager.List;

					if (null != list)
					{
						// Keep the removal and the notification together so the sparse array
						// stays in sync with the list.
						//
						list.Remove(dataItem);
						if (null != rcm)
							rcm.OnDataItemRemoved(this, dataItem);
					}
				}
			}

			if (isAddRecordWithItem && null != rcm)
				rcm.PrepareForNewCurrentAddRecord();

			this._beginEditCalled = false;
			this.InternalSetDataChanged(false);

			// update all cells with the value in the data source
			this.RefreshCellValues(false, false, false);

			if (isAddRecordWithItem)
			{
				this.DirtyScrollCount();

				DataPresenterBase dp = this.DataPresenter;

				if (isAddRecordWithItem)
				{
					if (leaveAddRecordActive && null != rcm)
					{
						if (null == dp.ActiveRecordInternal || dp.ActiveRecordInternal == this)
						{
							DataRecord newAddRecord = rcm.CurrentAddRecordInternal;

							if (null != newAddRecord)
								newAddRecord.IsActive = true;
						}
					}
				}
			}
		}

		#endregion //CancelEdit	
    
		#region CoerceNullEditValue

		internal void CoerceNullEditValue(Field field, ref object editedValue)
		{
			// if they pass in null
			if (null == editedValue || System.DBNull.Value == editedValue)
			{
				PropertyDescriptor property = GetPropertyDescriptor(field);

				object dataSourceNull;

				if (null != property && DataBindingUtilities.GetDataSourceNullValue(property, out dataSourceNull))
				{
					editedValue = dataSourceNull;
				}
				else if (System.DBNull.Value == editedValue)
				{
					// If the field's type is a nullable type, coerce the DBNull value to null.
					//
					bool hasUnderlyingType = !object.ReferenceEquals(field.DataType, field.DataTypeUnderlying);

					if (hasUnderlyingType)
						editedValue = null;
				}
			}
		}		
		#endregion //CoerceNullEditValue

		#region CommitChanges

		internal bool CommitChanges(out DataErrorInfo errorInfo)
		{
			errorInfo = null;

			// Commit the row
			try
			{
				if (!this.ParentCollection.ParentRecordManager.CommitRecord(this))
				{
					return false;
				}
			}
			catch (Exception ex)
			{
				errorInfo = new DataErrorInfo(
					this, null, ex, DataErrorOperation.RecordUpdate, DataPresenterBase.GetString("DataError_UpdateRecord"));

				return false;
			}

			this._beginEditCalled = false;

			// If we are currently an add record, we need to be converted
			// to an active record.
			//
			bool alterAddRecordState = this._isAddRecord && this._dataItem != null;

			if (alterAddRecordState)
			{
				this._isAddRecord = false;

				// Call prepare for new current add record to create a new add record.
				//
				this.ParentCollection.ParentRecordManager.PrepareForNewCurrentAddRecord();

				if (this.HasExpandableFieldRecords)
				{
					foreach (ExpandableFieldRecord efr in this.ChildRecords)
					{
						RecordManager rm = efr.ChildRecordManagerIfNeeded;

						if (null != rm && null == rm.DataSource)
							rm.DataSource = this.GetCellValue(efr.Field, true) as System.Collections.IEnumerable;
					}
				}

				// We need to maintain the same count.
				//
				this.ParentCollection.ViewableRecords.RecordCollectionSparseArray.NotifyItemScrollCountChanged(this);

				this.DirtyScrollCount();

				this.RaisePropertyChangedEvent("IsAddRecord");

				this.RaisePropertyChangedEvent("ExpansionIndicatorVisibility");
				this.RaisePropertyChangedEvent("IsSpecialRecord");
			}

			this.InternalSetDataChanged(false);

			this.ParentCollection.ParentRecordManager.SetCurrentItemFromActiveRecord();

			// Not all RecordManagers expect that the underlying data is added 
			// back so we need to check for a null dataitem. If so then the
			// current add record had its data discarded by the list and we don't
			// want to keep committing it.
			if (this._isAddRecord && this._dataItem == null)
				return false;
			
			DataPresenterBase dp = this.DataPresenter;

			if (null != dp)
				dp.ProcessRecordWithPendingFilterHelper(this);

			return true;
		}

		#endregion //CommitChanges	
    
		#region CreateCellCollection

		internal virtual CellCollection CreateCellCollection()
		{
			return new CellCollection(this);
		}
		#endregion //CreateCellCollection

		#region DeleteHelper
		internal void DeleteHelper()
		{
			if (this.ParentCollection == null)
				return;

			// delete the record. That routine looks at the type of the parent
			// collection to see if its a collection of DataRecords and therfore
			// should call down to the data provider to delete the record.
			//
			this.ParentCollection.ParentRecordManager.DeleteRecord(this);
		}

		#endregion //DeleteHelper

		#region GetCellClickActionResolved

		internal virtual CellClickAction GetCellClickActionResolved(Field field)
		{
			return field.CellClickActionResolved;
		}
		#endregion //GetCellClickActionResolved

		#region GetEditAsTypeResolved

		internal virtual Type GetEditAsTypeResolved(Field field)
		{
			if (null == field)
				return null;

			Cell cell = this.GetCellIfAllocated(field);

			if (null != cell)
				return cell.EditAsTypeResolved;
			else
				return field.EditAsTypeResolved;
		}
		#endregion //GetEditAsTypeResolved

		#region GetEditorTypeResolved

		internal virtual Type GetEditorTypeResolved(Field field)
		{
			if (null == field)
				return null;

			Cell cell = this.GetCellIfAllocated(field);

			if (null != cell)
				return cell.EditorTypeResolved;
			else
				return field.EditorTypeResolved;
		}

		#endregion //GetEditorTypeResolved

		#region GetFieldForPropertyDescriptor
		internal Field GetFieldForPropertyDescriptor(string propertyDescriptorName)
		{
			FieldLayout fl = this.FieldLayout;
			FieldCollection fc = GridUtilities.GetFields( fl );

			if (null != fc)
			{
				int fieldIndex = fc.IndexOf(propertyDescriptorName);
				if (fieldIndex >= 0)
				{
					return fc[fieldIndex];            
				}

				return FieldLayout.LayoutPropertyDescriptorProvider.GetUnboundFieldWithPropertyDescriptor(this, propertyDescriptorName);
			}

            return null;
		}
		#endregion //GetFieldForPropertyDescriptor

		#region GetIsEditingAllowed

		internal virtual bool GetIsEditingAllowed(Field field)
		{
			if (null == field)
				return false;

			if (!field.AllowEditResolved)
				return false;

			Type editorType = this.GetEditorTypeResolved(field);

			if (null == editorType)
				return false;

			if (false == this.IsEnabledResolved)
				return false;

			FieldLayout.LayoutPropertyDescriptorProvider provider = this.PropertyDescriptorProvider;
			FieldLayout.FieldDescriptor fd = null;

			if (null != provider)
			{
				fd = provider.GetFieldDescriptor(field);

				if (null != fd)
				{
					PropertyDescriptor pd = fd.PropertyDescriptor;

					if (null != pd)
					{
						if (pd is ValuePropertyDescriptor)
						{
							ValuePropertyDescriptor vpd = pd as ValuePropertyDescriptor;

							if (vpd.IsReadOnlyList(this.ParentCollection.ParentRecordManager.List))
								return false;
						}
						else if (pd.IsReadOnly)
						{
							return false;
						}
					}

					DataColumn dc = fd.DataColumn;

					if (null != dc && null != dc.Expression && dc.Expression.Length > 0)
						return false;
				}
			}
			
			if (this.IsAddRecord)
				return true;

			return this.ParentCollection.ParentRecordManager.DataSourceAllowsEdit;
		}
		#endregion //GetIsEditingAllowed

		#region GetObjectForRecordComparision
		internal static object GetObjectForRecordComparision(object listObject)
		{
			return DataBindingUtilities.GetObjectForComparison(listObject);
		}
		#endregion //GetObjectForRecordComparision

		#region GetPropertyDescriptor

		internal PropertyDescriptor GetPropertyDescriptor(Field field)
		{
			FieldLayout.LayoutPropertyDescriptorProvider provider = this.PropertyDescriptorProvider;

			if (null != provider)
			{
				FieldLayout.FieldDescriptor fd = provider.GetFieldDescriptor(field);

				if (null != fd)
					return fd.PropertyDescriptor;
			}

			return null;
		}

		#endregion //GetPropertyDescriptor	
    
		#region InitializeDataItem

		internal void InitializeDataItem(object dataItem, int dataItemIndex)
		{
			this._dataItemIndex = dataItemIndex;

			this.SetDataItemHelper(dataItem);
		}

		#endregion //InitializeDataItem

		#region InternalSetDataChanged

		internal void InternalSetDataChanged(bool value)
		{
			if (this._isDataChangedSinceLastCommitAttempt != value)
			{
				this._isDataChangedSinceLastCommitAttempt = value;
			}

			if (this._isDataChanged != value)
			{
				// set the underlying data member
				this._isDataChanged = value;

				// clear the data changed flag for the cells as well
				if (null != this._cells && value == false)
				{
					int count = this._cells.Count;
					for (int i = 0; i < count; i++)
					{
						Cell cell = this._cells.GetCellIfAllocated(i);

						if (null != cell)
							cell.InternalSetDataChanged(false);
					}
				}

				// notify any listeners that the value for the IsDataChanged property
				// has changed.
				this.RaisePropertyChangedEvent("IsDataChanged");
			}
		}

		#endregion //InternalSetDataChanged	
        
		#region InternalSetIsDeleted
		internal void InternalSetIsDeleted()
		{
			this._isDeleted = true;
		}
		#endregion //InternalSetIsDeleted
        
		#region IsDataChangedSinceLastCommitAttempt
		internal bool IsDataChangedSinceLastCommitAttempt
		{
			get
			{
				return this._isDataChangedSinceLastCommitAttempt;
			}
            set
            {
                // This is used by the ExpandableFieldRecordCollection to reset the state of the flag.
                this._isDataChangedSinceLastCommitAttempt = value;
            }
        }
		#endregion //IsDataChangedSinceLastCommitAttempt

		#region IsDataItemEqual
		internal bool IsDataItemEqual(object dataItem)
		{
			return this.DataItemForComparison == GetObjectForRecordComparision(dataItem);
		}
		#endregion //IsDataItemEqual    

		#region IsFirstDisplayedCell
		internal bool IsFirstDisplayedCell(Cell cell)
		{
			return null != cell &&
				this._cells != null &&  // we don't need cells for this logic but if we don't that means we can't determine what's first visible
				cell.Record == this &&
				cell.Field == this.FirstDisplayedField;
		}
		#endregion //IsFirstDisplayedCell

		#region IsLastDisplayedCell
		internal bool IsLastDisplayedCell(Cell cell)
		{
			return null != cell &&
				this._cells != null &&  // we don't need cells for this logic but if we don't that means we can't determine what's last visible
				cell.Record == this &&
				cell.Field == this.LastDisplayedField;
		}
		#endregion //IsLastDisplayedCell

		#region OnEditValueChanged

		internal bool OnEditValueChanged(bool addToUndo)
		{
			return this.OnEditValueChanged(addToUndo, 0);
		}

		internal bool OnEditValueChanged(bool addToUndo, int recordOnTopOffset)
		{
			// set up a bit for when a cell value changes instead of checking and setting the current record each time
			//
			if (!this._isDataChanged)
			{
				if (false == GridUtilities.Antirecursion.Enter(this, "OnEditValueChanged", true))
					return false;

				try
				{
					bool recordAdded = false;

					// Raise a RecordAdding event and check for cancellation.
					//
					// the data item is the determining factor for whether this is an add record
					// template or not, so use it to determine when we raise the added event.
					if (this._isAddRecord && this._dataItem == null)
					{
						RecordAddingEventArgs e = new RecordAddingEventArgs(this);
						DataPresenterBase dp = this.DataPresenter;

						dp.RaiseRecordAdding(e);

						if (e.Cancel)
						{
							Cell cell = dp.ActiveCell;

							// If the developer cancels the editing in this event, we should
							// end edit mode. Don't treat this as an error.
							//
							if (null != cell && cell.Record == this && cell.IsInEditMode)
								cell.EndEditMode(false, true);

							return false;
						}

						RecordManager rm = this.ParentCollection.ParentRecordManager;

						bool recordInitialized = dp.SuspendInitializeRecordFor(this);

						try
						{
							this.SetDataItemHelper(rm.AddNew(recordOnTopOffset));

							rm.InitializeAddRecordCellValuesFromCache(this);

							if (addToUndo && dp.IsUndoEnabled)
							{
								dp.History.AddUndoActionInternal(new DeleteRecordsAction(dp, new Record[] { this }, false));
							}

							// Since we've created a new data item in response to a value change,
							// reinitialize all of the cell values.
							//
							this.RefreshCellValues(true, false);

							// detect when recordmanager changes its underlying property changed values
							this._underlyingDataVersion = rm.UnderlyingDataVersion;
						}
						finally
						{
							if (false == recordInitialized /* i.e. we had suspended it */)
							{
								// restore initialization
								dp.ResumeInitializeRecordFor(this);

								// fire the initialize code
								this.FireInitializeRecord(false, false);
							}
						}

						// set a flag so that we can raise a record added event
						recordAdded = true;
					}

					// now that we know we are able to handle the change to the data
					// notify the array that the data has changed
					this.InternalSetDataChanged(true);

					if (recordAdded)
					{
						this.DirtyScrollCount();

						this.DataPresenter.RaiseRecordAdded(new RecordAddedEventArgs(this));
					}
				}
				finally
				{
					GridUtilities.Antirecursion.Exit(this, "OnEditValueChanged");	
				}
			}

			return true;
		}
		#endregion //OnEditValueChanged

		#region OnIsNestedDataDisplayEnabledChanged
		internal void OnIsNestedDataDisplayEnabledChanged()
		{
			// clear out the expansion
			if (this.IsExpanded && false == this.DataPresenter.IsNestedDataDisplayEnabled)
				this.IsExpanded = false;

			// The visibility of the expansion indicator is dependent on 
			// the setting so we need to dirty the scroll count
			this.DirtyScrollCount();

			this.RaisePropertyChangedEvent("ExpansionIndicatorVisibility");
			this.RaisePropertyChangedEvent("IsExpanded");
		}
		#endregion //OnIsNestedDataDisplayEnabledChanged

		#region ProcessPendingChanges

		internal void ProcessPendingChanges(bool discardChanges, bool recursive)
		{
			// Call CancelUpdate\Update only if we've begun an edit on the record.
			if (this._beginEditCalled
				|| (this._isAddRecord && this._dataItem != null))
			{
				if (discardChanges)
				{
					this.CancelUpdate();
				}
				else
				{
					// Audit changes and persist changes to data source.
					//
					this.Update();
				}
			}

			// Call the same operation on child records if necessary
			//
			if (recursive && this.HasExpandableFieldRecords)
			{
				RecordManager rm;

				foreach (ExpandableFieldRecord _instance in this.ChildRecords.SparseArray.NonNullItems)
				{
					rm = _instance.ChildRecordManagerIfNeeded;

					if (null != rm)
					{
						rm.UpdateRecordsWithPendingChanges(discardChanges, true);
					}
				}
			}
		}
		#endregion //ProcessPendingChanges

		#region RefreshCellValue

		internal void RefreshCellValue(string propertyDescriptorName, bool raiseInitializeRecord)
		{
			#region Get field from its descriptor's name

			Field field = this.GetFieldForPropertyDescriptor(propertyDescriptorName);

			if (null == field)
				return;


			#endregion //Get field from its descriptor's name	
    
			#region Refresh the cell of the field.

			this.RefreshCellValue(field, raiseInitializeRecord);

			#endregion //Refresh the cell of the field
		}

		internal void RefreshCellValue(Field field, bool raiseInitializeRecord)
		{
			FieldLayout fl = this.FieldLayout;
			if ( null == fl )
				return;

			UnboundCell unboundCell;

			if (field.IsUnbound)
			{
				unboundCell = this.GetCellIfAllocated(field) as UnboundCell;

				if (null != unboundCell)
					unboundCell.RefreshCellValue();
			}

			RecordManager rm = this.RecordManager;

			if (null != rm)
				rm.OnDataChanged(DataChangeType.CellDataChange, this, field);

			CellValuePresenter cvp = CellValuePresenter.FromRecordAndField(this, field);
			object newValue = null;

			if (cvp != null)
			{
				newValue = this.GetCellValue(field, CellValueType.EditAsType);
				cvp.SetValueInternal(newValue, false);
			}

			if (field != this._ignoreChangeNotificationsForField)
			{
				this.RefreshCellValueHelper(field, newValue);

				this.RefreshDataErrorInfo(field, false, true);
			}

			if (raiseInitializeRecord)
				this.FireInitializeRecord(true, field.SortStatus != SortStatus.NotSorted);
		}

		internal void RefreshCellValueHelper(Field field, object cellValue)
		{
			if (field.IsExpandableByDefault && field.IsExpandableResolved)
			{
				if (null != this.ChildRecordsIfAllocated)
				{
					ExpandableFieldRecordCollection childrenCollection = this.ChildRecords;
					int fieldIndex = childrenCollection.IndexOf(field);

					if (fieldIndex >= 0)
					{
						ExpandableFieldRecord _instance = childrenCollection[fieldIndex];
						RecordManager rm = _instance.ChildRecordManagerIfAllocated;

						if (null != rm)
						{
							if (null == cellValue)
								cellValue = this.GetCellValue(_instance.Field, true);

							rm.DataSource = cellValue as System.Collections.IEnumerable;
						}
						else
						{
							// the only other reason to call this is to update the hash for determining if
							// the recordmanager should get a different datasource when it gets activated
							_instance.OnDataChanged();
						}

						return;
					}
				}
				else
				{
					this.OnEnumerableCellDataChanged();
					return;
				}
			}
			else
			{
				// Notify the Cell which in turn will notify its associated cell value presenter.
				//
				if (false == field.IsUnbound)
				{
					Cell cell = this.GetCellIfAllocated(field);

					if (null != cell)
						cell.RaiseValueChangedNotifications();
				}
				
				this.DataValueChangedHelper(field);
			}
		}

		#endregion //RefreshCellValue	
    
		#region RefreshCellValues

		internal void RefreshCellValues(bool excludeUnboundFields, bool raiseInitializeRecord)
		{
			this.RefreshCellValues(excludeUnboundFields, raiseInitializeRecord, true);
		}

		internal void RefreshCellValues(System.Collections.Generic.List<Field> fields, bool raiseInitializeRecord)
		{
			bool fireInitializeState = false;
			
			foreach (Field field in fields)
			{
				fireInitializeState = fireInitializeState || 
					field.SortStatus != SortStatus.NotSorted;

				this.RefreshCellValue( field, false );
			}

			// moved from the above loop
			if (raiseInitializeRecord)
				this.FireInitializeRecord(true, fireInitializeState);
		}

		internal void RefreshCellValues(bool excludeUnboundFields, bool raiseInitializeRecord, bool reinitializeExpandableFields)
		{
			this.RefreshCellValues(excludeUnboundFields, raiseInitializeRecord, reinitializeExpandableFields, false);
		}

		// Only refresh the expandable field records if indicated
		internal void RefreshCellValues(bool excludeUnboundFields, bool raiseInitializeRecord, bool reinitializeExpandableFields, bool fromDataSourceReset)
		{
			bool isAssociatedWithPresenter = null != this.AssociatedRecordPresenter;
			bool expandableFieldsFound = false;
			bool fireInitializeState = false;

			DataPresenterBase dp = this.DataPresenter;
			bool notifyDataValueChanges = null != dp && this != dp._recordWhoseChangesAreBeingDiscarded;

			foreach ( Field field in this.FieldLayout.Fields)
			{
				// Do not notify cells of value changes if the field is invisible. We should treat them as if they don't exist.
				//
				if (field.VisibilityResolved != Visibility.Collapsed)
				{
					if (field.IsExpandableResolved)
					{
						if (field.IsExpandableByDefault)
						{
							expandableFieldsFound = true;
						}
					}
					else
					{
						#region Refresh cell value

						if (field is UnboundField)
						{
							// In AddNew mode, the unbound cells will be refreshed elsewhere,
							// for which reason we want to exclude unbound fields from refresh and only do it when
							// we're here due to DataSourceReset.
							if (fromDataSourceReset || !excludeUnboundFields)
							{

								UnboundCell cell = this.GetCellIfAllocated(field) as UnboundCell;

								if (cell != null)
								{
									cell.RefreshBindings();

									CellValuePresenter.SyncValueWithCellValue(this, field);
								}
							}

							if (excludeUnboundFields)
								continue;
						}

						if (field != this._ignoreChangeNotificationsForField)
						{
							// Notify the cell that the value has changed because they will then
							// inform the associated cell value presenter.
							//
							Cell cell = this.GetCellIfAllocated(field);

							if (null != cell)
								cell.RaiseValueChangedNotifications();
						}

						// Also notify cell value presenter that the value has changed.
						// Cells will also do this automatically, but, cell-less records dont.
						if (isAssociatedWithPresenter)
							CellValuePresenter.SyncValueWithCellValue(this, field);

						if (notifyDataValueChanges)
							this.DataValueChangedHelper(field);

						// remember whether we should call fire initialize - if one of the fields is involved in sorting,
						// call it otherwise just grouping or filtering
						//
						fireInitializeState = fireInitializeState || 
							field.SortStatus != SortStatus.NotSorted;

						#endregion //Refresh cell value	
					}
				}
			}

			if (expandableFieldsFound && reinitializeExpandableFields != false && null != this.ChildRecordsIfAllocated && this.DataPresenter.IsNestedDataDisplayEnabled)
			{
				foreach (ExpandableFieldRecord efr in this.ChildRecords)
				{
					RecordManager rm = efr.ChildRecordManagerIfAllocated;

					if (null != rm)
					{
						switch (efr.Field.NonSpecificNotificationBehaviorResolved)
						{
							case NonSpecificNotificationBehavior.BypassIfEnumerable:
								continue; 
							case NonSpecificNotificationBehavior.BypassIfBindingList:
								if (null != rm.BindingList)
									continue;
								break;
							case NonSpecificNotificationBehavior.BypassIfObservable:
								if (rm.IsObservable)
									continue;
								break;
							case NonSpecificNotificationBehavior.RefreshValue:
								break;
						}

						rm.DataSource = this.GetCellValue(efr.Field, true) as System.Collections.IEnumerable;
					}
					else
					{
						// the only other reason to call this is to update the hash for determining if
						// the recordmanager should get a different datasource when it gets activated
						efr.OnDataChanged();
					}
				}
			}
			else
			{
				this.OnEnumerableCellDataChanged();
			}

			this.RefreshDataErrorInfo(null, false);
			
			// Start with no destination.
			//
			this.ClearSizeToContentManager(null);

			if (raiseInitializeRecord)
				this.FireInitializeRecord(true, fireInitializeState);
		}

        internal bool WasBeginEditCalled
        {
            get
            {
                return _beginEditCalled;
            }
        }

		#endregion //RefreshCellValues	
    
		#endregion //Internal Methods	

		#region Private Methods

		private void ClearChildDataCache(bool unwireEvents)
		{
			if (null == this._trackingInfos)
				return;

			if (unwireEvents)
			{
				foreach (var trackingInfo in this._trackingInfos)
				{
					trackingInfo.Unwire(this);
				}
			}

			this._trackingInfos = null;
		}

		private void DataValueChangedHelper(Field field)
		{
			if (false == field.DataValueChangedNotificationsActiveResolved)
				return;

			if (field.DataValueChangedScopeResolved == DataValueChangedScope.OnlyRecordsInView && null == this.AssociatedRecordPresenter)
				return;

			Cell cell = this.Cells[field];
			DataPresenterBase dp = this.DataPresenter;

			// allow the change to be tracked
			cell.AddDataValueChangedHistoryEntryForCurrentValue();

			if (null != dp)
			{
				DataValueChangedEventArgs evtArgs = new DataValueChangedEventArgs(this, field, 
					cell.AssociatedCellValuePresenter, cell.DataValueInfoHistoryCache);

				dp.RaiseDataValueChanged(evtArgs);
			}
		}

		private ExpandableFieldRecordCollection GetChildRcdCollection(bool alwaysCreateIfEnumerable)
		{
			if (null == this._expandableFieldRecords)
			{
				FieldCollection fields = this.FieldLayout.Fields;
				int count = fields.ExpandableFieldsCount;

				if (count < 1 && !alwaysCreateIfEnumerable)
					return null;

				bool foundEnumerableChildren = false;
				bool createNow = alwaysCreateIfEnumerable;

				if (!alwaysCreateIfEnumerable && !(this._dataItem is DataRowView))
				{
					// if we don't have the cache or the length of the cache doesn't equal the number
					// of expandable fields then we need to rebuild the cache (the number could be different
					// if for example a column added an enumerable field before the binding was applied)
					if (null != this._trackingInfos)
					{
						if (this._trackingInfos.Length == count)
							return null;
						else
							this.ClearChildDataCache(true);
					}

					if (null == this._trackingInfos)
					{
						this._trackingInfos = new ExpandableFieldRecord.ChildDataTrackingInfo[count];

						int loc = 0;
						for (int i = 0, fieldCount = this.FieldLayout.Fields.Count; i < fieldCount; i++)
						{
							if (fields[i].IsExpandableResolved)
							{
								ExpandableFieldRecord.ChildDataTrackingInfo trackingInfo = new ExpandableFieldRecord.ChildDataTrackingInfo(this.GetCellValue(fields[i], true) as System.Collections.IEnumerable);

								if (null != trackingInfo._childData)
								{
									foundEnumerableChildren = true;

									// if the child data cannot be tracked then the child collection
									// has to be created now
									createNow = trackingInfo.Initialize(this.DataPresenter, alwaysCreateIfEnumerable)
										? true : createNow;
								}

								this._trackingInfos[loc] = trackingInfo;

								loc++;

								if (loc == count)
									break;
							}
						}
					}
				}

				// if we can't track the change notifications of the child the we have to create it now
				if (createNow)
				{
					this._expandableFieldRecords = new ExpandableFieldRecordCollection(this, this.ParentCollection.ParentRecordManager, this.FieldLayout);
					this.ClearChildDataCache(!foundEnumerableChildren);
				}
				else if (foundEnumerableChildren)
				{
					// otherwise we just need to let it know when the appropriate collection changed events occur
					foreach (var trackingInfo in this._trackingInfos)
					{
						trackingInfo.Wire(this);
					}
				}

				if (null != this._expandableFieldRecords)
					this._expandableFieldRecords.VerifyChildren();
			}

			return this._expandableFieldRecords;
		}

		private IDataErrorInfo GetDataErrorInfo()
		{
			return this.DataItem as IDataErrorInfo;
		}

		internal void OnEnumerableCellDataChanged()
		{
			if (null != this._trackingInfos)
			{
				this.ClearChildDataCache(true);

				if (this.IsExpanded)
				{
					ViewableRecordCollection vrc = this.ViewableChildRecordsIfNeeded;

					if (null != vrc)
						this.DirtyScrollCount();
				}
			}
		}

		internal void SetDataItemHelper(object dataItem)
		{
			// If we're dealing with an EnumerableObjectWrapper and the assigned
			// data item is the same, just return.
			//
			if (this._dataItem is EnumerableObjectWrapper)
			{
				if (((EnumerableObjectWrapper)this._dataItem).Items == dataItem)
					return;

				// Also need to make sure if the dataitem is ienumerable to re-wrap it
				// so it works as expected in multiple initialize calls.
				//
				if (dataItem is System.Collections.IEnumerable && !(dataItem is string))
					dataItem = new EnumerableObjectWrapper(dataItem as System.Collections.IEnumerable);
			}

			if (this._dataItem != dataItem)
			{
				// check BEFORE we set the new data item
				bool hadDataItem = null != this._dataItem;

				if (hadDataItem && this._isHookedToDataItemPropertyChangedEvent)
				{
					this._isHookedToDataItemPropertyChangedEvent = false;

					System.ComponentModel.PropertyChangedEventManager.RemoveListener(
						(System.ComponentModel.INotifyPropertyChanged)this._dataItem,
						this,
						String.Empty);
				}

				this._dataItem = dataItem;

				this.VerifyDataItemNotifyChangeStatus();

				if (hadDataItem)
				{
					// check to see if we already had a data item in which case we need to notify the
					// bound cell values
					this.RefreshCellValues(false, false);

					// And send an event that we have a new data item.
					//
					this.RaisePropertyChangedEvent("DataItem");

					RecordManager rm = this.RecordManager;

					if (null != rm)
						rm.OnDataChanged(DataChangeType.RecordDataChange, this, null);

					if (this.IsActive)
					{
						this._dataItemForComparison = GetObjectForRecordComparision(dataItem);
						DataPresenterBase dp = this.DataPresenter;

						if (null != dp)
							dp.ActiveDataItem = dataItem;

						return;
					}
				}
				else
				{
					if (this.IsAddRecord)
						this.RaisePropertyChangedEvent("DataItem");
				}
			}

			this._dataItemForComparison = GetObjectForRecordComparision(dataItem);
		}

		internal void RefreshDataErrorInfo(Field field, bool excludeUnboundFields)
		{
			this.RefreshDataErrorInfo(field, excludeUnboundFields, null);
		}

		internal void RefreshDataErrorInfo(Field field, bool excludeUnboundFields, bool? raiseRecordError)
		{
			// Notify cell data error info.
			//
			if (null != field && (!excludeUnboundFields || !field.IsUnbound))
			{
				// We don't allocate the Cell object just to notify it.
				//
				Cell cell = this.GetCellIfAllocated(field);

				if (null != cell)
				{
					cell.RaiseDataErrorNotifications();
				}
				else
				{
					CellValuePresenter cvp = CellValuePresenter.FromRecordAndField(this, field);

					if (null != cvp)
						cvp.UpdateDataError();
				}
			}

			if (raiseRecordError ?? null == field)
			{
				// Notify record data error info.
				//
				if (this.HasListeners)
				{
					this.RaisePropertyChangedEvent("DataError");
					this.RaisePropertyChangedEvent("HasDataError");
				}

				DataRecordPresenter drp = this.AssociatedRecordPresenter as DataRecordPresenter;

				if (null != drp)
				{
					drp.UpdateDataError();

					if (null == field)
					{
						FieldCollection fields = GridUtilities.GetFields(this.FieldLayout);

						if (null != fields)
						{
							foreach (Field fld in fields)
							{
								if (null != fld)
									this.RefreshDataErrorInfo(fld, excludeUnboundFields);
							}
						}
					}
				}
			}
		}

		internal void RefreshDataItem()
		{
			_underlyingDataVersion--;
		}

		private void VerifyDataItemNotifyChangeStatus()
		{
			bool shouldHook = false;
			FieldLayout fl = this.FieldLayout;
			INotifyPropertyChanged notifier = this._dataItem as INotifyPropertyChanged;

			if (null != notifier && null != fl)
			{
				FieldCollection fields = fl.Fields;

				// only listen to the item when it has bound fields whose values may change
				// and the data source itself doesn't raise cell value change notifications
				if (fields.Count > fields.UnboundFieldsCount || FieldLayout.LayoutPropertyDescriptorProvider.HasUnboundFieldWithPropertyDescriptor(this))
				{
					RecordCollectionBase rcb = this.ParentCollection;
					RecordManager rm = null != rcb ? rcb.ParentRecordManager : null;

					if (null != rm && !rm.DataSourceRaisesCellValueChangeEvents)
						shouldHook = true;
				}
			}

			if (shouldHook == this._isHookedToDataItemPropertyChangedEvent)
				return;

			this._isHookedToDataItemPropertyChangedEvent = shouldHook;

			if (shouldHook)
				PropertyChangedEventManager.AddListener(notifier, this, String.Empty);
			else
				PropertyChangedEventManager.RemoveListener(notifier, this, String.Empty);
		}

		#endregion //Private Methods

		#region IWeakEventListener Members

		bool IWeakEventListener.ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
		{
			if (managerType == typeof(PropertyChangedEventManager))
			{
				PropertyChangedEventArgs evtArgs = e as PropertyChangedEventArgs;

				if (null != evtArgs)
				{
					RecordCollectionBase rcb = this.ParentCollection;
					RecordManager rm = null != rcb ? rcb.ParentRecordManager : null;

					if (null != rm)
						rm.OnCellValueChangeNotification(this, evtArgs);
					
					// we can handle any events for this record/item
					return true;
				}
			}

			if (managerType == typeof(System.Collections.Specialized.CollectionChangedEventManager) 
				|| managerType == typeof(BindingListChangedEventManager))
			{
				this.OnEnumerableCellDataChanged();
				return true;
			}

			return false;
		}

		#endregion //IWeakEventListener Members
    }
	
	#endregion // DataRecord Class
}
