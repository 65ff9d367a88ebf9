using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Infragistics.Windows.Commands;
using Infragistics.Windows.Controls;
using Infragistics.Windows.Helpers;
using Infragistics.Windows.Reporting;
using Infragistics.Windows.Resizing;
using Infragistics.Windows.Scrolling;
using Infragistics.Windows.Selection;
using System.Xml;

namespace Infragistics.Windows.DataPresenter
{
	#region DataPresenterBase

	/// <summary>
	/// Base class for the different data presentation controls, e.g. the grid, card view, etc.
	/// </summary>
	/// <remarks>
	/// <para class="body">This class encapsulates the common logic and associated with the various data presentation controls. 
	/// Each data presenter has a generated <see cref="Record"/> for each item in the <see cref="DataPresenterBase.DataSourceInternal"/> collection.  The appearance of these records 
	/// is determined by the <see cref="DataPresenterBase.CurrentView"/> which will select the appropriate <see cref="RecordPresenter"/>-derived
	/// element from the <see cref="ViewBase.RecordPresenterStyleSelector"/> to display the contents of the record.</para>
	/// <para class="body">The generated records will always display some information with which a user can interact.  This information
	/// is generally some portion of the associated data item, e.g. a DataRow property, or a CLR property on a class in the data
	/// source collection.  Records will display a collection of cells which are the intersection of a record and a field.  Fields
	/// define the display format for a particular aspect of the data item, e.g. a field could be defined for the FirstName property
	/// in a data collection of classes that define a FirstName, LastName and Email property.</para>
	/// <para class="body">Fields can be defined for a data source in several ways.  The <see cref="AutoGenerateFields"/> setting 
	/// determines whether fields are automatically generated for a data source.  In this case, the <strong>Name</strong> of the 
	/// generated field is determined by examining the properties of the data item and generating their CLR names. In this case, there is a 
	/// one-to-one relationship between properties on the data item and the fields that get generated.  Therefore, the <see cref="Field.Name">Field.Names</see> 
	/// are designed to match the property names.  For instance, if the data source were a collection of classes with 
	/// "FirstName," "LastName," and "Email" properties, there would be 
	/// three data fields created with the same names.  If you did not want a "LastName" field, you could define these fields explicitly,
	/// and mark those that you do not want to display as hidden so that they are not generated.
	/// </para>
	/// <para class="body">The <strong>Header</strong> of a generated field is set to a space-delimited version of the Name setting.
	/// Any upper case characters in the <strong>Name</strong> are assumed to indicate a new word, so aspaces are put in so that the next
	/// word begins with an upper case character.  So, for example, a field named "FirstName" would have a header of "First Name."
	/// If the name contained acronyms, there would be potential for bad results (E.g. "HTMLErrorCode" would be parsed as "HTML
	/// Error Code"), and you would have to specify the header yourself.</para>
	/// <para class="body">Fields can be configured individually by defining entries for the fields you want to define in the <see cref="Fields"/> collection.  So, for
	/// instance, if you wanted to display the full name in a separate "FullName" field, you might want to prevent the individual
	/// name fields from being displayed (by setting their <see cref="Field.Visibility"/> to Hidden) and define a FullName field
	/// which defines a <see cref="Field.Binding"/> that binds to both the FirstName and LastName properties and invokes a converter
	/// to combine the FirstName and LastName into a single string for display.  When a <see cref="Field.Binding"/> is set on a Field,
	/// the <see cref="Infragistics.Windows.DataPresenter.Field.Name">Field.Name</see> setting can be used as the display value, e.g. it can be anything
	/// you want.</para>
	/// </remarks>
	public abstract partial class DataPresenterBase : IGControlBase, IResizeHost, ISelectionHost, ICommandHost, IDeferredScrollHost, IViewPanelInfo, IAutoResizeHost, IWeakEventListener, IEmbeddedVisualPaginatorFactory
	{
		#region Properties

		#region Public Properties

		#region DataPresenter, Dependency Property

		/// <summary>
		/// Sets the value of the DataPresenter attached property for the specified target.
		/// </summary>
		/// <param name="d">Object on which to set the value of the property.</param>
		/// <param name="value">New value of the property.</param>
		internal static void SetDataPresenter(DependencyObject d, DataPresenterBase value)
		{
			d.SetValue(DataPresenterProperty, value);
		}

		#endregion //DataPresenter

		#region DataSourceInternal, Dependency Property

		/// <summary>
		/// Coerces the bound source into what the presenter turns into records. IListSource is
		/// unwrapped first, so a DataSet or DataTable binds to its list. A value that is not
		/// IEnumerable coerces to null.
		/// </summary>
		private static object CoerceDataSourceInternal(DependencyObject target, object value)
		{
			DataPresenterBase dp = target as DataPresenterBase;

			if (null != dp)
			{
				IListSource ds = value as IListSource;

				if (null != ds)
				{
					value = ds.GetList();
				}

				IEnumerable enumerable = value as IEnumerable;

				if (null == enumerable)
				{
					// A source that is not enumerable has no root list to track, so any earlier
					// subscription is dropped before returning null.
					dp.UnwireDataSourceRootList();
					return null;
				}

				IList list = enumerable as IList;
				// Only a list with exactly one item is inspected further. That single item may be
				// a container whose own lists should be shown, rather than one record.
				if (list != null && list.Count == 1)
				{
					// The one-item list is wired so changes to it can be tracked, because the
					// coerced result is derived from its only item.
					dp.WireDataSourceRootList(list);
					object item = list[0];
					if (item != null)
					{
						// A single item that is itself enumerable replaces the outer list. XmlNode
						// and string are enumerable too (over child nodes and characters), so they
						// stay as ordinary one-item data.
						if (item is IEnumerable)
						{
							if (item is System.Xml.XmlNode || item is string)
                            {
                                return enumerable;
                            }
							else
                            {
                                return item;
                            }
						}
                        else
                        {
                            // The item is not a list. When the outer list describes its item's
                            // properties through ITypedList, the item may be an entity whose
                            // properties are all lists.
                            ITypedList typedList = list as ITypedList;
                            if (typedList != null)
                            {
                                PropertyDescriptorCollection properties = typedList.GetItemProperties(null);
                                if (properties != null)
                                {
                                    int count = properties.Count;
                                    // With no described properties there is nothing to expand, so
                                    // the typed list itself is shown.
                                    if (count == 0)
                                    {
                                        return typedList;
                                    }
                                    else
                                    {
                                        // The item is expanded only when every property is a list
                                        // type. XmlNode and string properties count as non-lists,
                                        // and a single scalar property cancels the expansion.
                                        bool lists = true;
                                        for (int i = 0; i < count; i++)
                                        {
                                            Type type = properties[i].PropertyType;
                                            if (typeof(System.Xml.XmlNode) == type
                                                || typeof(string) == type
                                                || !typeof(IEnumerable).IsAssignableFrom(type))
                                            {
                                                lists = false;
                                                break;
                                            }
                                        }

                                        if (lists)
                                        {
                                            // With one list property, that list is shown directly.
                                            // With several, each list is wrapped so it can act as
                                            // a separate child of a root.
                                            if (1 == count)
                                                return properties[0].GetValue(item);
                                            else
                                            {
                                                // Ok now we know we are pointing at properties on an 
                                                // entity each of which is a list. E.g. "Systems" and 
                                                // "SubSystems." So wrap those in a data arbitrary 
                                                // 'Root' object and return that. If the underlying 
                                                // lists are of the same type, they will all appear at
                                                // the same level, otherwise they will appear at 
                                                // different levels (different grids).
                                                // 
                                                List<EnumerableObjectWrapper> childListWrappersToBeRemoved = null;
                                                // The wrapper collection is reused between
                                                // coercions, not rebuilt. Wrappers that still hold
                                                // the same list keep their identity, so the
                                                // collection only gets the adds and removes needed.
                                                // prevCount is how many wrappers existed before this
                                                // pass.
                                                int prevCount = 0;

                                                // The first pass creates the collection. Later
                                                // passes copy the current wrappers as candidates for
                                                // removal and take away each one that is matched
                                                // again.
                                                if ( null == dp._dataSourceRootChildListWrappers )
                                                    dp._dataSourceRootChildListWrappers = new ObservableCollection<EnumerableObjectWrapper>( );
                                                else if ( dp._dataSourceRootChildListWrappers.Count > 0 )
                                                {
                                                    childListWrappersToBeRemoved = new List<EnumerableObjectWrapper>( dp._dataSourceRootChildListWrappers );
                                                    prevCount = childListWrappersToBeRemoved.Count;
                                                }

                                                for ( int i = 0; i < count; i++ )
                                                {
                                                    PropertyDescriptor descriptor = properties[i];
                                                    IEnumerable childList = descriptor.GetValue( item ) as IEnumerable;

                                                    // If there is an existing child list and it's the same as the 
                                                    // current one, don't remove it.
                                                    // 
                                                    if ( null != childListWrappersToBeRemoved
                                                        && childListWrappersToBeRemoved.Count > 0 )
                                                    {
                                                        // removeChildList is true when a matching existing
                                                        // wrapper is found. It means "take it off the
                                                        // removal list and skip adding a new wrapper", not
                                                        // "remove the child list".
                                                        bool removeChildList = false;
                                                        // Separate DataView instances can be Equals-equal
                                                        // while not reference-equal, so DataViews are
                                                        // matched with Equals and other lists by reference.
                                                        DataView childListAsDataView = childList as DataView;
                                                        for ( int k = 0; k < childListWrappersToBeRemoved.Count; k++ )
                                                        {
                                                            IEnumerable existingChildList = childListWrappersToBeRemoved[k].Items;
                                                            DataView existingChildListAsDataView = existingChildList as DataView;
                                                            if ( childList == existingChildList
                                                                || null != existingChildListAsDataView && existingChildListAsDataView.Equals( childListAsDataView ) )
                                                            {
                                                                removeChildList = true;
                                                                // Only the first match is taken off the removal
                                                                // list. If two properties return the same list, the
                                                                // second one either matches another leftover wrapper
                                                                // or gets a new wrapper.
                                                                childListWrappersToBeRemoved.RemoveAt( k );
                                                                break;
                                                            }
                                                        }

                                                        if ( removeChildList )
                                                            continue;
                                                    }

                                                    // A property whose value is null or not IEnumerable
                                                    // adds no wrapper. The collection can then end up
                                                    // shorter than count, and the reorder step below is
                                                    // skipped.
                                                    if ( null != childList )
                                                        dp._dataSourceRootChildListWrappers.Add(new EnumerableObjectWrapper(childList, descriptor.Name));
                                                }

                                                // Remove unaccounted for items.
                                                if ( null != childListWrappersToBeRemoved 
                                                    && childListWrappersToBeRemoved.Count > 0 )
                                                {
                                                    // Leftover wrappers held no current list and are
                                                    // removed by reference. The search covers only the
                                                    // first prevCount slots, because new wrappers were
                                                    // appended after the old ones.
                                                    for ( int i = 0; i < childListWrappersToBeRemoved.Count; i++ )
                                                    {
                                                        EnumerableObjectWrapper childList = childListWrappersToBeRemoved[i];
                                                        // Don't use list.Remove(item) since it uses equality 
                                                        // comparison and there may be two IList items added
                                                        // in the above where Equals returns true but they are
                                                        // not reference equal.
                                                        // 
                                                        for ( int k = 0; k < prevCount; k++ )
                                                        {
                                                            // Reference comparison is used, so a wrapper is
                                                            // never removed in place of a different wrapper that
                                                            // compares Equal.
                                                            if ( childList == dp._dataSourceRootChildListWrappers[k] )
                                                            {
                                                                dp._dataSourceRootChildListWrappers.RemoveAt( k );
                                                                break;
                                                            }
                                                        }
                                                    }
                                                }

                                                // There could be duplicate items that are equal but not 
                                                // reference equal after above steps. To ensure they appear in
                                                // the right order, go in the same order the child lists
                                                // appear and ensure they appear in the same order in the
                                                // IList we are creating. The above removal step will remove
                                                // duplicates that are reference equal, but it's possible that
                                                // we may have removed some firss than some and inserted new
                                                // ones causing some to be out of order.
                                                // 
                                                if ( count == dp._dataSourceRootChildListWrappers.Count )
                                                {
                                                    // Reordering runs only when there is exactly one
                                                    // wrapper per property, so slot i can be matched
                                                    // against property i. This makes the wrapper order
                                                    // follow the property order. For example, properties
                                                    // [A, B] with wrappers [B, A] lead to A being moved
                                                    // from slot 1 to slot 0.
                                                    for ( int i = 0; i < count; i++ )
                                                    {
                                                        PropertyDescriptor childList = properties[i];
                                                        // Each property is read again here, so a getter that
                                                        // returns a new list on each call will not match the
                                                        // wrapper created for it just above.
                                                        IEnumerable childListObj = childList.GetValue( item ) as IEnumerable;
                                                        DataView childListAsDataView = childListObj as DataView;

                                                        IEnumerable existingChildListObjInList = dp._dataSourceRootChildListWrappers[i].Items;
                                                        DataView existingChildListAsDataViewInList = existingChildListObjInList as DataView;

                                                        // The wrapper already in slot i matches property i
                                                        // (by reference, or by DataView equality), so
                                                        // nothing needs to move.
                                                        if ( childListObj != existingChildListObjInList
                                                            // Compare DataView references via Equals.
                                                            // 
                                                            && ( null == childListAsDataView 
                                                                || ! childListAsDataView.Equals( existingChildListAsDataViewInList ) ) )
                                                        {
                                                            // We did not find a matching one so it's not in the right
                                                            // position. Move it back to where it should be.
                                                            // 
                                                            for ( int k = i + 1; k < count; k++ )
                                                            {
                                                                // Only later slots are searched. Earlier slots are
                                                                // already in final order, so moving a wrapper
                                                                // forward never disturbs them.
                                                                EnumerableObjectWrapper candidate = dp._dataSourceRootChildListWrappers[k];

                                                                existingChildListObjInList = candidate.Items;
                                                                existingChildListAsDataViewInList = existingChildListObjInList as DataView;

                                                                if ( childListObj == existingChildListObjInList 
                                                                    || null != childListAsDataView 
                                                                    && childListAsDataView.Equals( existingChildListAsDataViewInList ) )
                                                                {
                                                                    // Found it in one of the next slots. Remove it and insert it
                                                                    // at the right position.
                                                                    // 
                                                                    dp._dataSourceRootChildListWrappers.RemoveAt( k );
                                                                    // Removing slot k and then inserting at i shifts the
                                                                    // wrappers in between down by one. This is done as a
                                                                    // remove and an insert rather than a swap, so the
                                                                    // observable collection raises paired change
                                                                    // notifications.
                                                                    dp._dataSourceRootChildListWrappers.Insert( i, candidate );
                                                                    break;
                                                                }
                                                            }
                                                        }
                                                    }
                                                }

                                                // The same collection instance is returned on every
                                                // coercion that expands multiple lists, so bindings
                                                // to it see incremental changes rather than a
                                                // replaced source.
                                                return dp._dataSourceRootChildListWrappers;
                                            }
                                        }
                                    }
                                }
                            }
                        }
					}
				}

				// All other enumerables, including lists whose count is not 1 and non-IList
				// enumerables, pass through unchanged apart from IListSource unwrapping.
				return enumerable;
			}
			// When the target is not a DataPresenterBase, the value passes through without being
			// inspected.
			return value;
		}

		internal object DataSourceInternal
		{
			get { return this.GetValue(DataSourceInternalProperty); }
		}

		#endregion //DataSourceInternal

		#region DefaultConverterCulture



		internal CultureInfo DefaultConverterCulture
		{
			get
			{
				if (null == _defaultConverterCulture)
				{
					// The culture is resolved once and cached. Later changes to the culture the
					// utility reads from this element are not picked up.
					_defaultConverterCulture = Utilities.GetNonNeutralCulture(this);
				}

				return _defaultConverterCulture;
			}
		}

		#endregion //DefaultConverterCulture

		#region EditHelper

		internal EditModeHelper EditHelper
		{
			get
			{
				if (this._editHelper == null)
					this._editHelper = new EditModeHelper(this);

				return this._editHelper;
			}
		}

		#endregion //EditHelper

		#region ExportHelper



		internal ExportHelper ExportHelper
		{
			get
			{
				if (_exportHelper == null)
				{
					_exportHelper = new ExportHelper(this);
				}

				return _exportHelper;
			}
		}

		#endregion //ExportHelper	
    
		#region HasAutoSizeAllRecordFields



		internal bool HasAutoSizeAllRecordFields
		{
			get
			{
				// This is a counter rather than a flag, so several field layouts can each register
				// all-records auto-sizing. It stays true until every registration has been
				// removed.
				return _fieldLayoutAutoSizeAllRecordsCount > 0;
			}
		}

		#endregion //HasAutoSizeAllRecordFields

		#region FieldLayoutAutoSizeRecordsInViewCount

		internal int FieldLayoutAutoSizeRecordsInViewCount
		{
			get { return this._fieldLayoutAutoSizeRecordsInViewCount; }
			set { this._fieldLayoutAutoSizeRecordsInViewCount = value; }
		}

		#endregion //FieldLayoutAutoSizeRecordsInViewCount

		#region FieldLayoutAutoSizeViewableCount



		internal int FieldLayoutAutoSizeViewableCount
		{
			get { return _fieldLayoutAutoSizeViewableCount; }
			set { _fieldLayoutAutoSizeViewableCount = value; }
		}

		#endregion //FieldLayoutAutoSizeViewableCount

		#region HasFieldLayoutSettings

		internal bool HasFieldLayoutSettings
		{
			get
			{
				return this._x_FieldLayoutSettings != null;
			}
		}

		#endregion //HasFieldLayoutSettings

		#region HasFieldLayouts

		internal bool HasFieldLayouts
		{
			get
			{
				return null != this._fieldLayouts;
			}
		}

		#endregion //HasFieldLayouts	

		#region HasFieldSettings

		internal bool HasFieldSettings
		{
			get
			{
				return this._x_FieldSettings != null;
			}
		}

		#endregion //HasFieldSettings	

		#region Helper Method BumpGridMeasureVersion

		private void BumpGridMeasureVersion()
		{
			int version = (int)GetValue(GridMeasureVersionProperty);
			// Version properties are only ever bumped, never reset. Anything bound to the value is
			// re-evaluated on every change, and the new value itself carries no meaning.
			SetValue(GridMeasureVersionProperty, version + 1);
		}

		#endregion //BumpGridMeasureVersion

		#region History





		internal DataPresenterHistory History
		{
			get
			{
				if (_history == null)
					_history = new DataPresenterHistory(this);

				return _history;
			}
		}

		#endregion //History

		#region InternalCellPresenterStyleSelector

		internal StyleSelector InternalCellPresenterStyleSelector
		{
			get
			{
				if ( null == _internalCellPresenterStyleSelector )
					_internalCellPresenterStyleSelector = new DPCellPresenterStyleSelector( this );
				
				return _internalCellPresenterStyleSelector;
			}
		}

		#endregion //InternalCellPresenterStyleSelector

		#region InternalCellValuePresenterStyleSelector

		internal StyleSelector InternalCellValuePresenterStyleSelector
		{
			get
			{
				if ( null == _internalCellValuePresenterStyleSelector )
					_internalCellValuePresenterStyleSelector = new DPCellValuePresenterStyleSelector( this );
				
				return _internalCellValuePresenterStyleSelector;
			}
		}

		#endregion //InternalCellValuePresenterStyleSelector

		#region InternalEditorStyleSelector

		internal StyleSelector InternalEditorStyleSelector
		{
			get
			{
				if ( null == _internalEditorStyleSelector )
					_internalEditorStyleSelector = new DPEditorStyleSelector( this );
				
				return _internalEditorStyleSelector;
			}
		}

		#endregion //InternalEditorStyleSelector

		#region InternalExpandedCellStyleSelector

		internal StyleSelector InternalExpandedCellStyleSelector
		{
			get
			{
				if ( null == _internalExpandedCellStyleSelector )
					_internalExpandedCellStyleSelector = new DPExpandedCellStyleSelector( this );
				
				return _internalExpandedCellStyleSelector;
			}
		}

		#endregion //InternalExpandedCellStyleSelector

		#region InternalHeaderPresenterStyleSelector

		internal StyleSelector InternalHeaderPresenterStyleSelector
		{
			get
			{
				if ( null == _internalHeaderPresenterStyleSelector )
					_internalHeaderPresenterStyleSelector = new DPHeaderPresenterStyleSelector( this );
				
				return _internalHeaderPresenterStyleSelector;
			}
		}

		#endregion //InternalHeaderPresenterStyleSelector

		#region InternalHeaderLabelAreaStyleSelector

		internal StyleSelector InternalHeaderLabelAreaStyleSelector
		{
			get
			{
				if ( null == _internalHeaderLabelAreaStyleSelector )
					_internalHeaderLabelAreaStyleSelector = new DPHeaderLabelAreaStyleSelector( this );
				
				return _internalHeaderLabelAreaStyleSelector;
			}
		}

		#endregion //InternalHeaderLabelAreaStyleSelector

		#region InternalHeaderPrefixAreaStyleSelector

		internal StyleSelector InternalHeaderPrefixAreaStyleSelector
		{
			get
			{
				if ( null == _internalHeaderPrefixAreaStyleSelector )
					_internalHeaderPrefixAreaStyleSelector = new DPHeaderPrefixAreaStyleSelector( this );
				
				return _internalHeaderPrefixAreaStyleSelector;
			}
		}

		#endregion //InternalHeaderPrefixAreaStyleSelector

		#region InternalLabelPresenterStyleSelector

		internal StyleSelector InternalLabelPresenterStyleSelector
		{
			get
			{
				if ( null == _internalLabelPresenterStyleSelector )
					_internalLabelPresenterStyleSelector = new DPLabelPresenterStyleSelector( this );
				
				return _internalLabelPresenterStyleSelector;
			}
		}

		#endregion //InternalLabelPresenterStyleSelector

		#region InternalRecordCellAreaStyleSelector

		internal StyleSelector InternalRecordCellAreaStyleSelector
		{
			get
			{
				if ( null == _internalRecordCellAreaStyleSelector )
					_internalRecordCellAreaStyleSelector = new DPRecordCellAreaStyleSelector( this );
				
				return _internalRecordCellAreaStyleSelector;
			}
		}

		#endregion //InternalRecordCellAreaStyleSelector

		#region InternalRecordStyleSelector

		internal StyleSelector InternalRecordStyleSelector
		{
			get
			{
				if ( null == _internalRecordStyleSelector )
					_internalRecordStyleSelector = new DPRecordPresenterStyleSelector( this );
				
				return _internalRecordStyleSelector;
			}
		}

		#endregion //InternalRecordStyleSelector

		#region InternalRecordSelectorStyleSelector

		internal StyleSelector InternalRecordSelectorStyleSelector
		{
			get
			{
				if (null == _internalRecordSelectorStyleSelector)
					_internalRecordSelectorStyleSelector = new DPRecordSelectorStyleSelector(this);

				return _internalRecordSelectorStyleSelector;
			}
		}

		#endregion //InternalRecordSelectorStyleSelector

		#region InternalRecords

		internal IList<Record> InternalRecords
		{
			get { return (IList<Record>)this.GetValue(InternalRecordsProperty); }
		}

		#endregion //InternalRecords

		#region IsExportControl

		internal virtual bool IsExportControl
		{
			get { return false; }
		}

		#endregion //IsExportControl

		#region IsProcessingFieldAutoSize



		internal bool IsProcessingFieldAutoSize
		{
			get
			{
				return _processingFieldAutoSize;
			}
		}

		#endregion //IsProcessingFieldAutoSize

		#region IsReportControl

		internal bool IsReportControl
		{
			get
			{
				// A presenter counts as a report control when it also implements the paginator
				// interface. No separate flag is stored.
				return this is IEmbeddedVisualPaginator;
			}
		}

		#endregion //IsReportControl

		#region IsApplyingCustomizations

		internal bool IsApplyingCustomizations
		{
			get { return this._isLoadingCustomizations; }
			set { this._isLoadingCustomizations = value; }
		}

		#endregion //IsApplyingCustomizations

		#region IsDraggingField



		internal bool IsDraggingField
		{
			get
			{
				// A field drag is in progress exactly while a drag manager exists.
				return null != _fieldDragManager;
			}
		}

		#endregion //IsDraggingField

		#region IsFlatView

		internal bool IsFlatView
		{
			get
			{
				ViewBase view = this.CurrentViewInternal;
				// Without a current view this is false.
				return (null != view && DataDisplayMode.FlattenedHierarchical == view.SupportedDataDisplayMode);
			}
		}

		#endregion //IsFlatView

		#region IsScrolling

		internal bool IsScrolling
		{
			get
			{
				// Scrolling is reported while the timer exists and is still running. A stopped
				// timer means scrolling has settled.
				return _isScrollingTimer != null && _isScrollingTimer.IsEnabled;
			}
		}

		#endregion //IsScrolling

		#region IsSynchronousControl

		internal virtual bool IsSynchronousControl
		{
			get { return false; }
		}

		#endregion //IsSynchronousControl
    
		#region ItemsPanel



		internal ItemsPanelTemplate ItemsPanel
		{
			get
			{
				return (ItemsPanelTemplate)this.GetValue(ItemsPanelProperty);
			}
		}

		#endregion //ItemsPanel

		#region LastMeasureSize

		internal Size LastMeasureSize
		{
			get { return _lastMeasureSize; }
		}

		#endregion //LastMeasureSize

		#region OverallSortVersion

		internal int OverallSortVersion
		{
			get { return (int)GetValue(OverallSortVersionProperty); }
			set { SetValue(OverallSortVersionProperty, value); }
		}

		#endregion //OverallSortVersion

		#region PanelSettings



		private static ListBoxPanelSettings GetPanelSettings(DependencyObject d)
		{
			return (ListBoxPanelSettings)d.GetValue(PanelSettingsProperty);
		}

		private static void SetPanelSettings(DependencyObject d, ListBoxPanelSettings value)
		{
			d.SetValue(PanelSettingsProperty, value);
		}

		#endregion //PanelSettings	
    
		#region PendingActiveRecordPresenter

		internal RecordPresenter PendingActiveRecordPresenter
		{
			get { return this._pendingActiveRecordPresenter; }
			set { this._pendingActiveRecordPresenter = value; }
		}

		#endregion //PendingActiveRecordPresenter

		#region RecordsInViewVersion

		internal int RecordsInViewVersion
		{
			get { return (int)this.GetValue(RecordsInViewVersionProperty); }
		}
		#endregion //RecordsInViewVersion	
    
		#region RenderVersion



		internal int RenderVersion
		{
			get { return _renderVersion; }
		} 

		#endregion //RenderVersion

		#region RootRecordListControl

		internal RecordListControl RootRecordListControl
		{
			get 
			{ 
				return _rootRecordListControl; 
			}
		}

		#endregion //RootRecordListControl

		#region ScrollableRecordCountVersion
		internal int ScrollableRecordCountVersion
		{
			get { return (int)GetValue(ScrollableRecordCountVersionProperty); }
			set { SetValue(ScrollableRecordCountVersionProperty, value); }
		}
		#endregion //ScrollableRecordCountVersion

		#region ScrollCountRecalcVersion

		internal int ScrollCountRecalcVersion
		{
			get
			{
				// The getter reads a field cached by the change callback instead of calling
				// GetValue, which avoids a dependency property lookup on each read. Setting a
				// value goes through the dependency property so the callback keeps the cache in
				// step.
				return _cachedScrollCountRecalcVersion;
			}
			set { SetValue(ScrollCountRecalcVersionProperty, value); }
		}

		internal void BumpScrollCountRecalcVersion()
		{
			// This reads the cached field and writes the property, so the callback updates the
			// cache to the new value.
			ScrollCountRecalcVersion++;
		}

		private static void OnScrollCountRecalcVersionChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
		{
			DataPresenterBase dataPresenter = (DataPresenterBase)dependencyObject;
			dataPresenter._cachedScrollCountRecalcVersion = (int)e.NewValue;
		}

		#endregion //ScrollCountRecalcVersion	
    
		#region ScrollVersion

		internal int ScrollVersion
		{
			get { return (int)GetValue(ScrollVersionProperty); }
			set { SetValue(ScrollVersionProperty, value); }
		}

		#endregion //ScrollVersion	

		#region SelectionSnapshot

		private SelectedItemHolder SelectionSnapshot
		{
			get
			{
				if (_selectionSnapshot == null)
					_selectionSnapshot = new SelectedItemHolder(this);

				return _selectionSnapshot;
			}
		}

		#endregion //SelectionSnapshot

		#region ShouldRaiseCellsInViewChanged





		internal bool ShouldRaiseCellsInViewChanged
		{
			get
			{
				return null != _cellsInViewChangedEventHandler;
			}
		}

		#endregion //ShouldRaiseCellsInViewChanged
    
		#region SuppressExportingDataSourceException

		internal bool SuppressExportingDataSourceException
		{
			get { return this._suppressExportingDataSourceException; }
			set { this._suppressExportingDataSourceException = value; }
		}

		#endregion //SuppressExportingDataSourceException
    
		#region FirstOverallDataRecord

		private DataRecord FirstOverallDataRecord
		{
			get
			{
				ViewableRecordCollection viewableRecords = this.ViewableRecords;
				// Records are scanned in scroll order, skipping non-data records such as headers
				// or summaries. The result is null when there are no data records or the scroll
				// count is zero.
				int scrollCount = viewableRecords.ScrollCount;

				for (int i = 0; i < scrollCount; ++i)
				{
					Record record = viewableRecords.GetRecordAtScrollPosition(i);

					if (GridUtilities.IsRecordOfType(record, RecordType.DataRecord))
						return record as DataRecord;
				}

				return null;
			}
		}

		#endregion //FirstOverallDataRecord

		#region HorizontalScrollBarVisibility



		private ScrollBarVisibility HorizontalScrollBarVisibility
		{
			get { return (ScrollBarVisibility)this.GetValue(HorizontalScrollBarVisibilityProperty); }
		} 

		#endregion //HorizontalScrollBarVisibility

		#region LastOverallDataRecord

		private DataRecord LastOverallDataRecord
		{
			get
			{
				ViewableRecordCollection viewableRecords = this.ViewableRecords;
				int scrollCount = viewableRecords.ScrollCount;

				// This is the same scan as the first-record lookup, run backward from the last
				// scroll position.
				for (int i = scrollCount - 1; i >= 0; --i)
				{
					Record record = viewableRecords.GetRecordAtScrollPosition(i);

					if (GridUtilities.IsRecordOfType(record, RecordType.DataRecord))
						return record as DataRecord;
				}

				return null;
			}
		}

		#endregion //LastOverallDataRecord

		#region VerticalScrollBarVisibility



		private ScrollBarVisibility VerticalScrollBarVisibility
		{
			get { return (ScrollBarVisibility)this.GetValue(VerticalScrollBarVisibilityProperty); }
		} 

		#endregion //VerticalScrollBarVisibility

		#endregion //Public Properties		

		#endregion //Properties	
    
		#region Methods

		#region Private methods

		#region BringCellIntoViewImpl

		private void BringCellIntoViewImpl(Cell cell)
		{
			// The record is scrolled in first, because the cell's presenter exists only once its
			// record is realized.
			this.BringRecordIntoView(cell.Record);

			// Do an UpdateLayout to ensure the Cell is created in case it is virtualized
			this.UpdateLayout();

			// The presenter can still be null after layout if the record did not realize, and then
			// the cell panel step is skipped.
			DataRecordPresenter presenter = cell.Record.AssociatedRecordPresenter as DataRecordPresenter;

			// Only create the cell in the virtualized panel if the record content area is displayed otherwise
			// we will get an error when we try to get that area
			//
			if (null != presenter && presenter.ShouldDisplayRecordContent)
			{
				// The cell area is looked up only when record content is displayed. Without
				// content, that area is absent.
				DataRecordCellArea recordCellArea =
					(DataRecordCellArea)Utilities.GetDescendantFromType(presenter, typeof(DataRecordCellArea), true);

				VirtualizingDataRecordCellPanel dataRecordCellPanel = recordCellArea != null ? recordCellArea.Content as VirtualizingDataRecordCellPanel : null;

				if (dataRecordCellPanel != null)
					dataRecordCellPanel.EnsureCellIsCreated(cell);
			}

			// The panel is asked to make the cell visible even when the cell panel was not found,
			// so horizontal scrolling still happens.
			IViewPanel viewPanel = this.CurrentPanel as IViewPanel;

			if (null != viewPanel)
				viewPanel.EnsureCellIsVisible(cell);
		}

		#endregion //BringCellIntoViewImpl	
    
		#region ExecuteCommandImpl

		private bool ExecuteCommandImpl(RoutedCommand command, object commandParameter, bool raiseEvents)
		{
			return this.ExecuteCommandImpl(new ExecuteCommandInfo(command, commandParameter, null), raiseEvents);
		}

		#endregion //ExecuteCommandImpl

		#region RaiseEventHelper

		private void RaiseEventHelper(RoutedEventArgs args)
		{
			if (this.IsEventSuppressed(args.RoutedEvent))
				return;

			this.RaiseEvent(args);
		}

		#endregion //RaiseEventHelper

		#region SetPivotMember

		private void SetPivotMember<T>(ref T member, T newValue)
			where T:ISelectableItem
		{
			// Only a real change is reported to the scroll helper. Assigning the same item again
			// does not trigger a notification.
			if (!object.Equals(member, newValue))
			{
				T oldValue = member;
				member = newValue;
				_fixedScrollHelper.OnPivotItemChanged(oldValue, newValue);
			}
		}

		#endregion //SetPivotMember

		#endregion //Private methods

		#region Public methods

		/// <summary>
		/// Brings the specified <see cref="Infragistics.Windows.DataPresenter.Cell"/> into view.
		/// </summary>
		/// <param name="cell"><see cref="Infragistics.Windows.DataPresenter.Cell"/> that needs to be brought into view.</param>
		/// <remarks>
		/// <para class="body">This method will scroll the cell into view.</para>
		/// </remarks>
		public void BringCellIntoView( Cell cell ) 
		{
			if ( null == cell )
				throw new ArgumentNullException( "cell" );

			// A cell must belong to a record and to a field that has an owner. Otherwise there is
			// nothing to locate in the view.
			if ( null == cell.Field || null == cell.Record || null == cell.Field.Owner )
				throw new ArgumentException( DataPresenterBase.GetString("LE_ArgumentException_4") );

			if ( cell.DataPresenter != this )
				throw new ArgumentException( DataPresenterBase.GetString("LE_ArgumentException_5"));

			// While a cell is being edited, scrolling would normally end the edit. Ending the edit
			// on scroll is suspended for the duration of the call and resumed in finally, so it is
			// restored even if the scroll throws.
			bool suspended = cell.IsInEditMode;

			try
			{
				if (suspended)
					this.SuspendEndEditOnScroll();

				BringCellIntoViewImpl(cell);
			}
			finally
			{
				if (suspended)
					this.ResumeEndEditOnScroll();
			}
		}

		#region BringDataItemIntoView

		/// <summary>
		/// Brings the record associated with the specified data item into view.
		/// </summary>
		/// <param name="dataItem">Data item whose associated <see cref="Record"/> to bring into view.</param>
		/// <param name="recursive">True to link search the child records.</param>
		/// <remarks>
		/// <p class="body">The <b>BringDataItemIntoView</b> method brings the specified data item into view. The <i>dataItem</i> parameter must point to a data item in the <see cref="DataPresenterBase.DataSourceInternal"/> collection, otherwise this method returns without performing any operation. An optional parameter <i>recursive</i> controls whether the method also searches the child records of the top level records for a record with specified data item.</p>
		/// <p class="body">By default, the <i>recursive</i> parameter is set to false, indicating that the method should scroll through only the top-level records in the grid i.e. the records corresponding to the items in the <see cref="DataPresenterBase.DataSourceInternal"/> collection. If set to true, this method scrolls through all expanded child records.</p>
		/// </remarks>
		public void BringDataItemIntoView(object dataItem, bool recursive)
		{
			if (dataItem == null)
				throw new ArgumentNullException("dataItem");

			// An item that has no record, or whose record is not found at the requested depth, is
			// silently ignored.
			DataRecord record = this.GetRecordFromDataItem(dataItem, recursive);

			if (null == record)
				return;

			this.BringRecordIntoView(record);
		}

		#endregion //BringDataItemIntoView	    	    	

		#region BringRecordIntoView

		/// <summary>
		/// Brings a Record into view by scrolling if necessary in one or more directions.
		/// </summary>
		/// <param name="record">The record to bring into view</param>
		/// <exception cref="System.ArgumentNullException">Thrown if the record is null</exception>
		/// <exception cref="System.ArgumentException">Thrown if the record doesn't belong to the DataPresenter</exception>
        /// <remarks>
        /// <para class="body">Calling <b>BringRecordIntoView</b> method scrolls the grid and brings the specified data record into view. To bring the specified data record into view, the grid may have to scroll horizontally or vertically or both.</para>
        /// </remarks>
		public void BringRecordIntoView(Record record)
		{
			if (record == null)
				throw new ArgumentNullException("record");

			if (record.DataPresenter != this)
				throw new ArgumentException(DataPresenterBase.GetString("LE_ArgumentException_6"));

			// If EnsureRecordIsVisible is called shortly after an action on the record
			// such as filtering or sorting the filtered record which needs to be scrolled into
			// view may not be visible. We need to process the OnInvalidateGeneratedStyles method
			// so the record visibility is corectly set before we call ensure record is visible.
			//
			if (this._invalidateGeneratedStylesPending)
				this.OnInvalidateGeneratedStyles();

			// We need to update the panel so its been arranged/layed out.
			//
			this.UpdateLayout();

			//Ask the panel to bring the record into view
			IViewPanel viewPanel = this.CurrentPanel as IViewPanel;

			// Panels that do not implement IViewPanel cannot scroll to a record, and the call does
			// nothing.
			if (null != viewPanel)
				viewPanel.EnsureRecordIsVisible(record);
		}
		#endregion

		#region CancelExport



		/// <summary>
		/// Cancels the asynchronous export operation.
		/// </summary>
		/// <param name="exporter">The exporter whose asynchronous operation should be canceled.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void CancelExport(IDataPresenterExporterAsync exporter)
		{
			this.ExportHelper.CancelExport(exporter);
		}		

		#endregion //CancelExport	
    
		#region ClearCustomizations

		/// <summary>
		/// Clears the settings which were applied programmatically via the <see cref="DataPresenterBase.ApplyCustomizations"/> method.
		/// </summary>
		/// <param name="customizations">Indicates which customizations to clear.</param>
		public void ClearCustomizations(CustomizationType customizations)
		{
			this.CustomizationsManager.ClearCustomizations(customizations);
		}

		#endregion //ClearCustomizations

		#region ClearUndoHistory

		/// <summary>
		/// Clears all operations from the undo history
		/// </summary>
		public void ClearUndoHistory()
		{
			// The history is created lazily, so when it was never created there is nothing to
			// clear. This check also avoids creating it here.
			if ( null != _history )
				_history.Clear( );
		}

		#endregion //ClearUndoHistory

		#region ExecuteCommand

		/// <summary>
		/// Executes the specified command using the specified parameter.
		/// </summary>
		/// <param name="commandWrapper">The command to execute.</param>
		/// <returns>The value indicates whether the command was successfully executed.</returns>
		/// <remarks>
		/// <para class="body">The method raises BeforeCommandExecuted event before executing the command and AfterCommandExecuted event after executing the command.</para>
		/// <para class="body">If the command requires another command to execute e.g. undo might require endedit commad to execute, the method might execute other commands in addition to the one specified. The commands are executed in the order in which they are required to be executed.</para>
		/// </remarks>
		/// <exception cref="ArgumentNullException">commandWrapper cannot be null</exception>
		public bool ExecuteCommand(CommandWrapper commandWrapper)
		{
			if (commandWrapper == null)
				throw new ArgumentNullException("commandWrapper");

			// The command wrapper's own parameter is not used. The command always runs with a null
			// parameter.
			return this.ExecuteCommand(commandWrapper.Command, null);
		}

		/// <summary>
		/// Executes the specified routed command
		/// </summary>
		/// <param name="command">The command to execute</param>
		/// <returns>The value indicates whether the command was successfully executed.</returns>
		/// <remarks>
		/// <para class="body">The method raises BeforeCommandExecuted event before executing the command and AfterCommandExecuted event after executing the command.</para>
		/// <para class="body">If the command requires another command to execute e.g. undo might require endedit commad to execute, the method might execute other commands in addition to the one specified. The commands are executed in the order in which they are required to be executed.</para>
		/// </remarks>
		public bool ExecuteCommand(RoutedCommand command)
		{
			// The public overloads always raise the before and after events. Callers that need to
			// run a command without those events must call the private implementation.
			return this.ExecuteCommandImpl(command, null, true);
		}

		/// <summary>
		/// Executes the specified routed command using the specified parameter
		/// </summary>
		/// <param name="command">The command to execute</param>
		/// <param name="parameter">Parameter for the command</param>
		/// <returns>The value indicates whether the command was successfully executed.</returns>
		/// <remarks>
		/// <para class="body">The method raises BeforeCommandExecuted event before executing the command and AfterCommandExecuted event after executing the command.</para>
		/// <para class="body">If the command requires another command to execute e.g. undo might require endedit commad to execute, the method might execute other commands in addition to the one specified. The commands are executed in the order in which they are required to be executed.</para>
		/// </remarks>
		public bool ExecuteCommand(RoutedCommand command, object parameter)
		{
			return this.ExecuteCommandImpl(command, parameter, true);
		}
		#endregion //ExecuteCommand

		#endregion //Public methods	

		#endregion //Methods	
	}

	#endregion //DataPresenterBase
}
