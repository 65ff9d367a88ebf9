using System;
using System.Windows;
using System.Collections.Generic;
using System.Collections;

namespace Infragistics.Windows.DataPresenter.Events
{
	#region AssigningFieldLayoutToItemEventArgs

	/// <summary>
	/// Provides information about the <see cref="DataPresenterBase.AssigningFieldLayoutToItem"/> event.
	/// </summary>
	/// <remarks>
	/// <para class="body">The <b>AssigningFieldLayoutToItem</b> event is fired when the <see cref="XamDataGrid"/> control needs to assign a <see cref="FieldLayout"/> object to the specified data record that is to be displayed in the control.</para>
	/// <para class="body">This event is used to customize which <see cref="FieldLayout"/> object is assigned to a record. For example, suppose a data source contains records from several different tables in a database. In this case, each record might need to have a different <b>FieldLayout</b> object assigned to it, so the correct fields are displayed for the record.</para>
	/// </remarks>
	public class AssigningFieldLayoutToItemEventArgs : RoutedEventArgs
	{
		#region Private Members

		private object						_item;
		private IEnumerable					_containingList;
		private FieldLayout					_fieldLayout;
		private bool						_isAddRecord;

		private int _listIndex;
		private DataPresenterBase _dataPresenter;
		private RecordCollectionBase _parentCollection;
		private Infragistics.Windows.Internal.PropertyDescriptorProvider _propertyDescProvider;

		private bool _isFieldLayoutExplicitlySet;

		#endregion //Private Members

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="AssigningFieldLayoutToItemEventArgs"/> class.
		/// </summary>
		/// <param name="item">Item for which a FieldLayout is being requested. If the item is an instance of the <see cref="Infragistics.Windows.DataPresenter.DataRecord"/> class then its <see cref="Infragistics.Windows.DataPresenter.DataRecord.DataItem"/> member will be considered for determining the appropriate FieldLayout.</param>
		/// <param name="containingList">List of data items that contains the data item for which a FieldLayout is being requested.</param>
		/// <param name="fieldLayout"><see cref="FieldLayout"/> for the specfied <paramref name="item"/> and <paramref name="containingList"/></param>
		/// <param name="isAddRecord">True if the item is part of the add-record row</param>
		public AssigningFieldLayoutToItemEventArgs(object item, IEnumerable	containingList, FieldLayout fieldLayout, bool isAddRecord )
		{
			_containingList = containingList;
			_item			= item;
			_fieldLayout	= fieldLayout;
			_isAddRecord	= isAddRecord;
		}

		internal AssigningFieldLayoutToItemEventArgs(object item, IEnumerable containingList, FieldLayout fieldLayout, bool isAddRecord,
			DataPresenterBase dataPresenter, RecordCollectionBase parentCollection,
			Infragistics.Windows.Internal.PropertyDescriptorProvider propertyDescProvider, int listIndex)
			: this(item, containingList, fieldLayout, isAddRecord)
		{
			_dataPresenter			= dataPresenter;
			_parentCollection		= parentCollection;
			_propertyDescProvider	= propertyDescProvider;
			_listIndex				= listIndex;
		}

		#endregion //Constructors

		#region Public Properties

		#region ContainingList

		/// <summary>
		/// Gets the list of data items that contains the data item for which a FieldLayout is being requested.
		/// </summary>
		public IEnumerable ContainingList
		{
			get { return this._containingList; }
		}

		#endregion //ContainingList

		#region Item

		/// <summary>
		/// Gets the data item for which a FieldLayout is being requested. 
		/// </summary>
		/// <remarks>
		/// <para class="body">If this object is an instance of the <see cref="Infragistics.Windows.DataPresenter.DataRecord"/> class then you will need to use the <see cref="Infragistics.Windows.DataPresenter.DataRecord.DataItem"/> property of this object to determine the actual object that it represents.</para>
		/// </remarks>
		public object Item
		{
			get { return this._item; }
		}

		#endregion //Item

		#region FieldLayout

		/// <summary>
		/// Gets or sets the <see cref="FieldLayout"/> that will be applied to the 
		/// object being requested.
		/// </summary>
		/// <remarks>
		/// <para class="body">
		/// The object at this event should have a <see cref="FieldLayout"/> provided
		/// to handle it. Each data object needs to provide unique field schema. Only
		/// one object can be <i>bound</i> to a FieldLayout at a time. To share a 
		/// <see cref="FieldLayout"/> two objects will need to be similar enough that 
		/// they provide the same field information.
		/// </para>
		/// </remarks>
		public FieldLayout FieldLayout
		{
			get 
			{
				if (this._fieldLayout == null && this._dataPresenter != null)
				{
					if (this._listIndex >= 0)
					{
						DataPresenterExportControlBase dpecb = this._dataPresenter as DataPresenterExportControlBase;
						if (dpecb != null)
						{
							if (this._parentCollection != null)
							{
								RecordManager rm = this._parentCollection.ParentRecordManager.AssociatedRecordManager;
								if (rm != null)
								{
									if (this._listIndex < rm.Unsorted.Count)
									{
										DataRecord dr = rm.Unsorted[this._listIndex];

										if (dr != null)
										{
											// If the item matches the source record's item then use the cloned
											// field layout of that record
											object dataItem = DataRecord.GetObjectForRecordComparision(this._item);
											bool useCachedRecordFL = dataItem == dr.DataItemForComparison;

											if (useCachedRecordFL)								
												this._fieldLayout = dpecb.GetClonedFieldLayout(dr.FieldLayout);
										}
									}
								}
							}
						}
					}

					if (this._fieldLayout == null)
					{
						this._fieldLayout = _dataPresenter.FieldLayouts.GetDefaultLayoutForItem(_item, _containingList, _parentCollection, _propertyDescProvider);
					}

					// If we didn't resolve a fieldlayout for the item then check if this is for 
					// the addnewrecord and if so use the fieldlayout for the parent/related record collection
					if(this._fieldLayout == null && this._isAddRecord && _parentCollection != null)
						this._fieldLayout = _parentCollection.FieldLayout;
				}

				return this._fieldLayout; 
			}
			set
			{
				if (value != this._fieldLayout)
				{
					this._fieldLayout = value;

					this._isFieldLayoutExplicitlySet = this._fieldLayout != null;
				}
			}
		}

		#endregion //FieldLayout

		#region IsAddRecord

		/// <summary>
		/// Returns true if the event was fired for the add-record row. 
		/// </summary>
		public bool IsAddRecord
		{
			get { return this._isAddRecord; }
		}

		#endregion //IsAddRecord

		#region ParentExpandableFieldRecord

		/// <summary>
		/// Returns the closest ancestor <see cref="ExpandableFieldRecord"/>, if any.
		/// </summary>
		public ExpandableFieldRecord ParentExpandableFieldRecord
		{
			get
			{
				for (Record parent = this._parentCollection != null ? this._parentCollection.ParentRecord : null;
					parent != null; parent = parent.ParentRecord)
				{
					if (parent is ExpandableFieldRecord)
						return parent as ExpandableFieldRecord;
				}

				return null;
			}
		}

		#endregion //ParentExpandableFieldRecord	

		#endregion //Public Properties

		#region Internal Properties
    
		#region IsFieldLayoutExplicitlySet

		internal bool IsFieldLayoutExplicitlySet
		{
			get { return _isFieldLayoutExplicitlySet; }
		} 

		#endregion //IsFieldLayoutExplicitlySet	

		#endregion //Internal Properties	
	}

	#endregion //AssigningFieldLayoutToItemEventArgs
}
