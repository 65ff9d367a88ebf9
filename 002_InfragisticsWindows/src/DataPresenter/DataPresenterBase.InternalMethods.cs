/*
 * Internal helpers that let the rest of the data presenter coordinate editing, activation,
 * selection, expansion, resources and regeneration of field layout styles. Most state changes
 * follow the same order: raise a cancellable "-ing" event, stop if it was cancelled, change fields
 * such as _activeRecord, _activeCell or the selected items, then raise the matching "-ed" event.
 * Edit mode is ended before selection changes, style invalidation and collapsing a record that
 * holds the edited cell, and a failed end of edit stops the selection or the collapse. Root
 * collection changes and style regeneration either run at once or are queued on the Dispatcher,
 * with a pending flag or operation so that repeated requests become one queued call. Work that
 * must wait for layout is collected in _layoutUpdatedCallbacks and run in one batch on the next
 * LayoutUpdated.
 */
using System;
using System.Reflection;
using System.Security;
using System.Globalization;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Threading;
using Infragistics.Collections;
using Infragistics.Windows.DataPresenter.Events;
using Infragistics.Windows;
using Infragistics.Windows.Commands;
using Infragistics.Windows.Scrolling;
using Infragistics.Windows.Reporting;
using Infragistics.Windows.Resizing;
using Infragistics.Windows.Helpers;
using Infragistics.Windows.Selection;
using Infragistics.Windows.Controls;
using Infragistics.Windows.Internal;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.Licensing;
using Infragistics.Windows.Editors;
using Infragistics.Windows.Themes;
using System.Collections.Generic;
using System.Windows.Automation.Peers;

namespace Infragistics.Windows.DataPresenter
{
	#region DataPresenterBase
	/// <summary>
	/// A base class for the XamDataPresenter, XamDataGrid, XamDataCarousel and 
	/// XamOutlookBar controls.
	/// </summary>
	public abstract partial class DataPresenterBase : IGControlBase, IResizeHost, ISelectionHost, ICommandHost,
        IDeferredScrollHost, IViewPanelInfo, IAutoResizeHost, IWeakEventListener, IEmbeddedVisualPaginatorFactory
	{
		#region Methods

		#region Internal Methods

		#region DeleteSelectedRecords

		/// <summary>
		/// Returns false without calling DeleteRecords when nothing is selected; otherwise returns
		/// DeleteRecords' result for the selected records, with its third argument passed as true.
		/// </summary>
		internal bool DeleteSelectedRecords(bool displayPromptMessage)
        {
			if (this.SelectedItems.Records.Count == 0)
				return false;

			return this.DeleteRecords(this.SelectedItems.Records.ToArray(), displayPromptMessage, true );
        }

		#endregion //DeleteSelectedRecords	
	
		#region DirtyFieldChooserFields

		/// <summary>
		/// Asks every registered field chooser to rebuild its field list, for example after the
		/// field layouts change. Entries can be null, so they are skipped.
		/// </summary>
		internal void DirtyFieldChooserFields()
		{
			WeakList<FieldChooser> list = this._registeredFieldChoosers;

			if (null != list)
			{
                // Iterate the list itself rather than a copy since 
                // ReInitializeCurrentFields can cause the underlying
                // list to get modified
				foreach (FieldChooser fc in list)
				{
					if (null != fc)
						fc.ReInitializeCurrentFields();
				}
			}
		}
		#endregion //DirtyFieldChooserFields	
    
		#region EndEditMode

		/// <summary>
		/// Returns true when no cell is being edited, so callers treat "nothing to end" as success.
		/// Otherwise the active cell's result says whether edit mode actually ended.
		/// </summary>
		internal bool EndEditMode(bool acceptChanges, bool force)
		
		{
			Cell activeCell = this.ActiveCell;

			if (activeCell == null || activeCell.IsInEditMode == false)
				return true;

			return activeCell.EndEditMode(acceptChanges, force);
		}

		#endregion //EndEditMode	

		#region FindResourceForStylingPoint

		/// <summary>
		/// A theme-registered resource set takes priority. If it holds the key with a non-null
		/// value, that value is returned. If it holds null and walkResourceChain is false, null is
		/// returned. Otherwise the lookup falls through to the normal element resource chain.
		/// </summary>
		internal object FindResourceForStylingPoint(Type elementType, bool walkResourceChain)
		{
			if (this._themeRegistered_DP_ResourceSet != null && this._themeRegistered_DP_ResourceSet.Contains(elementType))
			{
				object o = this._themeRegistered_DP_ResourceSet[elementType];

				if (o != null || !walkResourceChain)
					return o;
			}

			return base.FindResource(elementType);
		}
		#endregion //FindResourceForStylingPoint
    
		#region GetDefaultResource


		/// <summary>
		/// When a theme resource set is registered, lookup goes through
		/// FindResourceForStylingPoint. Without one, only the built-in generic dictionaries are
		/// consulted.
		/// </summary>
		internal object GetDefaultResource(Type key, bool walkResourceChain)
		{
			if (this._themeRegistered_DP_ResourceSet != null)
				return this.FindResourceForStylingPoint(key, walkResourceChain);

			return GetGenericResource(key);
		}
		#endregion //GetDefaultResource

		#region GetFixedFieldInfo

		/// <summary>
		/// Returns null when the presenter has no layout or fixed fields are off for that layout;
		/// otherwise the current view computes the info.
		/// </summary>
		internal FixedFieldInfo GetFixedFieldInfo(RecordPresenter rp)
		{
			FieldLayout fl = rp.FieldLayout;

			if (fl == null || fl.IsFixedFieldsEnabled == false)
				return null;

            return this.CurrentViewInternal.GetFixedFieldInfo(rp);
		}
		#endregion //GetFixedFieldInfo
    
		#region GetGroupByAreaResolved

		/// <summary>
		/// Views that don't support grouping get no area at all. When the view is null, the mode
		/// and location settings decide alone.
		/// </summary>
		internal GroupByAreaBase GetGroupByAreaResolved(bool allocateIfNecessary)
		{
			ViewBase view = this.CurrentViewInternal;

            if (view != null && !view.IsGroupBySupported)
                return null;

			// In default-layout-only mode a single area is used. With allocateIfNecessary set, the
			// GroupByArea property getter is used instead of the field, so the area can be created
			// when the location isn't None.
			if (this.GroupByAreaMode == GroupByAreaMode.DefaultFieldLayoutOnly )
			{
				if (this._groupByArea == null)
				{
					if (allocateIfNecessary && this.GroupByAreaLocation != GroupByAreaLocation.None)
						return this.GroupByArea;
				}
				return this._groupByArea;
			}
			else
			{
				// In any other mode a multi-layout area is created on demand and assigned through
				// the GroupByAreaMulti property. It stays null when allocation isn't requested or
				// the location is None.
				if (this._groupByAreaMulti == null)
				{
					if (allocateIfNecessary && this.GroupByAreaLocation != GroupByAreaLocation.None)
						this.GroupByAreaMulti = new GroupByAreaMulti();
				}
				return this._groupByAreaMulti;
			}
		}

		#endregion //GetGroupByAreaResolved

		#region GetGenericResource


		/// <summary>
		/// The three generic dictionaries are searched in a fixed order, so the first one holding
		/// the key wins; null means no dictionary has it.
		/// </summary>
		internal static object GetGenericResource(Type key)
		{
			if (DataPresenterGeneric.Instance.Contains(key))
				return DataPresenterGeneric.Instance[key];

			if (PrimitivesGeneric.Instance.Contains(key))
				return PrimitivesGeneric.Instance[key];

			if (EditorsGeneric.Instance.Contains(key))
				return EditorsGeneric.Instance[key];

			return null;
		}
		#endregion //GetGenericResource

		#region GetHighlightPrimaryFieldResolved

		/// <summary>
		/// The layout's own setting wins, then the presenter-wide setting, and Default falls
		/// through to a rule based on the template generator. For example, a layout set to Default
		/// under a presenter set to Highlight returns true. With both Default and a
		/// GridViewFieldLayoutTemplateGenerator, it returns false.
		/// </summary>
		internal bool GetHighlightPrimaryFieldResolved(FieldLayout layout)
		{
			HighlightPrimaryField highlightPrimaryField = HighlightPrimaryField.Default;

			if (layout != null && layout.HasSettings)
			{
				highlightPrimaryField = layout.Settings.HighlightPrimaryField;
			}

			if (highlightPrimaryField == HighlightPrimaryField.Default && this.HasFieldLayoutSettings)
				highlightPrimaryField = this.FieldLayoutSettings.HighlightPrimaryField;

			switch (highlightPrimaryField)
			{
				case HighlightPrimaryField.Highlight:
					return true;
				case HighlightPrimaryField.SameAsOtherFields:
					return false;
				default:
					// ok resolve it by the generator.
					if (layout == null)
						layout = this.DefaultFieldLayout;

					if (layout != null)
					{
						FieldLayoutTemplateGenerator generator = layout.StyleGenerator;

						return generator != null && !(generator is GridViewFieldLayoutTemplateGenerator);
					}
					return false;
			}
		}
		#endregion //GetHighlightPrimaryFieldResolved

        #region GetString

        /// <summary>
        /// Passes null arguments, so the resource string is returned without formatting.
        /// </summary>
        internal static string GetString(string name)
        {
            return global::SR.GetString(name, null);
        }

        internal static string GetString(CultureInfo culture, string name)
        {
            return global::SR.GetString(culture, name);
        }

        internal static string GetString(string name, params object[] args)
        {
            return global::SR.GetString(name, args);
        }
        #endregion // GetString    

        #region InternalAddLogicalChild

        /// <summary>
        /// _logicalChildren keeps AddLogicalChild from being called twice for the same child.
        /// </summary>
        internal void InternalAddLogicalChild(object child)
		{
			if (this._logicalChildren.Contains(child) == false)
			{
                this.AddLogicalChild(child);
				this._logicalChildren.Add(child);
			}
		}
		#endregion //InternalAddLogicalChild	
    
		#region InitializeItemsPanel

		/// <summary>
		/// Rebuilds the record list control only when no panel template exists yet or the view asks
		/// for a different panel type; otherwise nothing changes. It does nothing before
		/// _contentSiteGrid is set.
		/// </summary>
		internal void InitializeItemsPanel()
		{
			if (this._contentSiteGrid == null)
				return;

            ViewBase currentView = this.CurrentViewInternal;
			Type panelType = currentView.ItemsPanelType;

			// The view's panel type must be a concrete Panel subclass, because a panel template
			// will be built from it.
			if ( panelType.IsAbstract || !typeof( Panel ).IsAssignableFrom( panelType ) )
			{
				// throw an exception
				throw new ArgumentException(GetString("LE_ArgumentException_8"));
				
			}

			if (this._itemsPanel == null || this._itemsPanel.VisualTree.Type != panelType)
			{
				RecordListControl rootRecordListControl = this._rootRecordListControl;
                  
                // Before initializing the new RecordListControl, reset any grouping state
                // if there was an old one.
                //
				if (rootRecordListControl != null)
				{
					this.ClearGroupBy();
					this.BumpGroupByAreaStyleVersion();
				}

                // The old control's ItemsPanel binding is cleared so it stops tracking this
                // presenter's ItemsPanel once it is replaced.
                if (this._currentRecordListControl != null)
                    BindingOperations.ClearBinding(this._currentRecordListControl, ItemsControl.ItemsPanelProperty);


				// The new control starts as both the root and the current record list control.
				this._rootRecordListControl = this._currentRecordListControl = new RecordListControl( this );
			
				this._itemsPanel = this.InitializeRecordListControlPanel(this._currentRecordListControl, panelType);

				// ItemsPanel is a read-only property set through its key; the list control binds
				// to it one way, so later panel changes reach the control.
				this.SetValue(ItemsPanelPropertyKey, this._itemsPanel);
				this._currentRecordListControl.SetBinding( ItemsControl.ItemsPanelProperty, Utilities.CreateBindingObject(ItemsPanelProperty, BindingMode.OneWay, this ) );

				this._currentRecordListControl.InvalidateMeasure();

                UpdateScrollBarVisibility();

				// bind these properties dynamically so when they are changed in style,
				// they are propagated our correctly to the items host.
				this._currentRecordListControl.SetBinding( RecordListControl.HorizontalScrollBarVisibilityProperty,
															Utilities.CreateBindingObject(HorizontalScrollBarVisibilityProperty, BindingMode.OneWay, this ));

				this._currentRecordListControl.SetBinding( RecordListControl.VerticalScrollBarVisibilityProperty,
															Utilities.CreateBindingObject(VerticalScrollBarVisibilityProperty, BindingMode.OneWay, this ) );


			}

		}

        #endregion //InitializeItemsPanel	
    
		#region InternalRemoveLogicalChild

        /// <summary>
        /// RemoveLogicalChild is called even for untracked children; only the tracking list is
        /// guarded.
        /// </summary>
        internal void InternalRemoveLogicalChild(object child)
		{
            this.RemoveLogicalChild(child);

			if (this._logicalChildren.Contains(child))
				this._logicalChildren.Remove(child);
		}
		#endregion //InternalRemoveLogicalChild	
    
		#region InternalSelectItem

        /// <summary>
        /// Returns true when the selection ends up as requested or was already so, and false when
        /// the item can't be selected or the change was refused.
        /// </summary>
        internal bool InternalSelectItem(Infragistics.Windows.Selection.ISelectableItem item, bool clearExistingSelection, bool select)
		{
			// An item that can't be selected is never added, but a request to clear still removes
			// the selected items of its type.
			if (null != item && item.IsSelectable == false)
			{
				// however we may still need to clear the other selections
				if (clearExistingSelection)
					this.ClearSelectedItemsOfType(item);

				return false;
			}

			// No sense in doing this if the item is already selected.
			//
			if (!clearExistingSelection)
			{
                if (select && item.IsSelected && _selectedItems != null && this.SelectedItems.IsItemInCollection(item))
					return true;
			}

			// When adding to the selection, selected items that can't coexist with this item, such
			// as records from another layout, are removed first. See
			// IsItemSelectableWithCurrentSelection.
			if (!clearExistingSelection && !this.IsItemSelectableWithCurrentSelection(item))
			{
                // Instead of clearing all the selection first we should just clear the item types
                // that are no longer compatible
                this.SelectedItems.ClearItemsOfType(item);
			}

			// we will need to calc the the new value to compare it with the currect selection
            Infragistics.Windows.DataPresenter.DataPresenterBase.SelectedItemHolder newSelection =
                this.CalculateNewSelection(item, clearExistingSelection, select);

			// If the computed selection for this item's type equals the current one, no events are
			// raised.
			if (_selectedItems != null && this._selectedItems != null &&
                item != null && _selectedItems.IsSelectionSameForItemType(item.GetType(), newSelection))
			{
				return true;
			}

			// we need to raise selection events
            bool result = !this.SelectNewSelection(item.GetType(), newSelection);
            if (result)
                return false;
            
            return true;
		}
		#endregion //InternalSelectItem

		#region InternalSelectRange
		/// <summary>
		/// Unlike InternalSelectItem, there is no check for selectability, for an unchanged
		/// selection or for incompatible items; the range is computed and applied directly.
		/// </summary>
		internal bool InternalSelectRange(Infragistics.Windows.Selection.ISelectableItem item, bool clearExistingSelection, bool select)
		{
            Infragistics.Windows.DataPresenter.DataPresenterBase.SelectedItemHolder newSelection =
                this.CalculateNewSelectionRange(item, clearExistingSelection, select);

			bool result = !this.SelectNewSelection(item.GetType(), newSelection);
			if (result)
				return false;

			return true;
		}		
		#endregion //InternalSelectRange

		#region InvalidateFormatSettings

		/// <summary>
		/// Rebuilds format-dependent state for every field layout, starting with the default one.
		/// </summary>
		internal void InvalidateFormatSettings()
		{
			// cancel any edit that is in process
			this.EndEditMode(true, true);

			FieldLayout fl = this.DefaultFieldLayout;
            ViewBase view = this.CurrentViewInternal;

			if (fl != null)
			{
                // The default layout is reinitialized from the view's generator only when a panel
                // exists. In that case Initialize does the regeneration, so the version bump below
                // is skipped.
                fl.OnCurrentViewChanged(true);

				// we need to dirty the format settings
				fl.Reset();

				Panel panel = this.CurrentPanel;
				bool bumpInternalVersion = fl.IsInitialized;

				if (panel != null)
				{
					panel.InvalidateMeasure();

                    FieldLayoutTemplateGenerator generator = view.GetFieldLayoutTemplateGenerator(fl);
					if (generator != null)
					{
						fl.Initialize(generator);
						bumpInternalVersion = false;
					}
				}

				// prevent the memory allocation if we are not initialized already.
				// if we have not been initialized then there is no need to 
				// generate the reference templates
				if (bumpInternalVersion)
					fl.InternalVersion++;

				fl.BumpSpecialRecordsVersion();

				// The other layouts are reset and reinitialized whether or not a panel exists.
				if (this.FieldLayouts.Count > 1)
				{
					foreach (FieldLayout otherFieldLayout in this.FieldLayouts )
					{
						if (otherFieldLayout != fl)
						{
                            otherFieldLayout.OnCurrentViewChanged(true);
							otherFieldLayout.BumpSpecialRecordsVersion();
							otherFieldLayout.Reset();

                            FieldLayoutTemplateGenerator generator = view.GetFieldLayoutTemplateGenerator(otherFieldLayout);
							if (generator != null)
								otherFieldLayout.Initialize(generator);
						}

					}
				}
			}
			// Group-by sort fields on every layout are cleared last, after all layouts were reset.
			this.ResetGroupBySettings();
		}
		#endregion //InvalidateFormatSettings

        #region InvalidateGeneratedStyles

        /// <summary>
        /// Regenerates templates by default.
        /// </summary>
        internal void InvalidateGeneratedStyles(bool bumpVersion, bool clearGroupBy)
		{
			this.InvalidateGeneratedStyles(bumpVersion, clearGroupBy, true);
		}

        /// <summary>
        /// Does nothing when there are no field layouts. Otherwise it ends any edit, accepting
        /// changes, and drops the pending active record presenter before the styles are rebuilt.
        /// </summary>
        internal void InvalidateGeneratedStyles(bool bumpVersion, bool clearGroupBy, bool regenerateTemplates)
        {
            if (this.HasFieldLayouts == false)
                return;

            if (clearGroupBy)
                this.ClearGroupBy();

            this.EndEditMode(true, true);
            this.ClearPendingActiveRecordPresenter();

            // An outstanding async request forces template regeneration, and clearing the flag
            // here lets this direct call stand in for the queued one.
            if (_invalidateGeneratedStylesPending)
                regenerateTemplates = true;

            this._invalidateGeneratedStylesPending = false;

            this.FieldLayouts.InvalidateGeneratedStyles(bumpVersion, regenerateTemplates);

            // Remeasuring the panel and bumping the records-in-view version make the visible
            // records pick up the new styles.
            Panel panel = this.CurrentPanel;

            if (panel != null)
            {
                panel.InvalidateMeasure();
                this.BumpRecordsInViewVersion();
            }
        }

        /// <summary>
        /// Skipped until some template has been generated, and while a request is already queued.
        /// </summary>
        internal void InvalidateGeneratedStylesAsync()
        {
            // if there are not template generators then skip this
            if (_haveAnyTemplatesBeenGenerated ==  false)
                return;

            if (_invalidateGeneratedStylesPending)
                return;

            // Synchronous controls regenerate at once, bumping the version and keeping grouping.
            // Otherwise one call is queued at Normal priority and
            // _invalidateGeneratedStylesPending blocks further queuing until it runs.
            if (this.IsSynchronousControl)
            {
                this.InvalidateGeneratedStyles(true, false);
            }
            else
            {
                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new GridUtilities.MethodDelegate(this.OnInvalidateGeneratedStyles));
                this._invalidateGeneratedStylesPending = true;
            }
        }

        #endregion //InvalidateGeneratedStyles

        #region InvalidateItemsHost
        internal void InvalidateItemsHost()
		{
			Panel panel = this.CurrentPanel;

			if (panel != null)
				panel.InvalidateMeasure();
		}
		#endregion //InvalidateItemsHost

		#region IsEventSuppressed

		/// <summary>
		/// With no suppression set, no event is suppressed.
		/// </summary>
		internal bool IsEventSuppressed(RoutedEvent routedEvent)
		{
			if (this._suppressedEvents == null)
				return false;

			return this._suppressedEvents.IsEventSuppressed(routedEvent);
		}
		#endregion // IsEventSuppressed

        #region IsInitializeRecordSuspendedFor

        /// <summary>
        /// A record counts as suspended when it is the current suspended record or is held in the
        /// stacked list.
        /// </summary>
        internal bool IsInitializeRecordSuspendedFor(Record record)
        {
            return _initializeRecordSuspendedFor == record ||
                (_initializeRecordSuspendedFor_List != null && _initializeRecordSuspendedFor_List.Contains(record));
        }
        #endregion //IsInitializeRecordSuspendedFor	

        #region IsItemSelectableWithCurrentSelection

        /// <summary>
        /// A record fits when nothing is selected or it shares the first selected record's layout
        /// and nesting depth. A cell needs the same field owner and record depth as the first
        /// selected cell. A field needs the same owner. Other items always fit.
        /// </summary>
        internal bool IsItemSelectableWithCurrentSelection(Infragistics.Windows.Selection.ISelectableItem item)
		{
            Record record = item as Record;

            if (record != null)
			{
				if (this.SelectedItems.Records.Count < 1)
					return true;

                return (this.SelectedItems.Records[0].FieldLayout == record.FieldLayout &&
                    record.NestingDepth == SelectedItems.Records[0].NestingDepth);
			}

            Cell cell = item as Cell;

            if (cell != null)
            {
                if (this.SelectedItems.Cells.Count < 1)
                    return true;

                if (this.SelectedItems.Cells[0].Field.Owner != cell.Field.Owner)
                    return false;

                return this.SelectedItems.Cells[0].Record.NestingDepth == cell.Record.NestingDepth;
            }

            Field field = item as Field;

            if (field != null)
            {
                // Fields can be selected together if they 
                // belong to the same FieldLayout.
                if (this.SelectedItems.Fields.Count < 1)
                    return true;
                return this.SelectedItems.Fields[0].Owner == field.Owner;
            }

            return true;
        }
		#endregion //IsItemSelectableWithCurrentSelection	
	
		#region IsFixedFieldsSupportedResolved

		internal bool IsFixedFieldsSupportedResolved
		{
			get
			{
                ViewBase view = this.CurrentViewInternal;
                // Fixed fields also need a view with a logical orientation, not just view support.
                return view != null && view.IsFixedFieldsSupported && view.HasLogicalOrientation;
			}
		}
		#endregion //IsFixedFieldsSupportedResolved

		#region IsFixedRecordsSupportedResolved

		internal bool IsFixedRecordsSupportedResolved
		{
			get
			{
                ViewBase view = this.CurrentViewInternal;
                return view != null && view.IsFixedRecordsSupported;
			}
		}
		#endregion //IsFixedRecordsSupportedResolved

        #region OnActiveRecordChange

        /// <summary>
        /// Returns false for a null record, a cancelled activation, or when the record stops being
        /// active during the later steps. Each step can re-enter and change _activeRecord, so it is
        /// checked again after every call that may do so.
        /// </summary>
        internal bool OnActiveRecordChange(Record newActiveRecord, bool scrollIntoView)
        {
            if (newActiveRecord == null)
                return false;

            RecordActivatingEventArgs args = new RecordActivatingEventArgs(newActiveRecord);

            this.RaiseRecordActivating(args);

            if (args.Cancel)
                return false;

            // The field is set before OnActiveRecordChanged so the record sees itself as active.
            this._activeRecord = newActiveRecord;
            if (null != _activeRecord)
            {
                this._activeRecord.OnActiveRecordChanged();

                // The record may have been deactivated in the meantime.
                if (this._activeRecord == null)
                    return false;
            }
            RecordActivatedEventArgs record = new RecordActivatedEventArgs(newActiveRecord);

            this.RaiseRecordActivated(record);

            if (null != _activeRecord)
            {
                // UpdateLayout after BringRecordIntoView makes the record presenter exist before
                // focus is moved to it.
                if (scrollIntoView)
                {
                    this.BringRecordIntoView(_activeRecord);
                    this.UpdateLayout();

                    // It appears that the UpdateLayout can cause the record to be deactivated in some cases.
                    if (this._activeRecord == null)
                        return false;
                }

                RecordPresenter recordPresenter = _activeRecord.AssociatedRecordPresenter;

                if (null != recordPresenter && recordPresenter.IsVisible)
                    recordPresenter.FocusIfAppropriate();

                // We should again check the _activeRecord since the 
                // focus call may have caused the 
                // active record to be deactivated.
                //
                if ( null != _activeRecord)
                {
                    IViewPanel panel = this.CurrentPanel as IViewPanel;

                    // the viewpanel should have already refreshed its cache of special records
                    // but just in case we will explicitly do it now.
                    if (null != panel)
                        panel.OnActiveRecordChanged(_activeRecord);
                }
            }

            return true;
        }

        #endregion //OnActiveRecordChange	
    
		#region OnActiveRecordCleared

		/// <summary>
		/// Returns false and keeps the record active if the active cell can't be cleared,
		/// deactivation is cancelled, or committing pending data fails. Changed data is committed
		/// on deactivation unless UpdateMode is OnUpdate.
		/// </summary>
		internal bool OnActiveRecordCleared(bool update)
		{
			if (this.ClearActiveCell() == false)
				return false;

			if (this._activeRecord != null)
			{
				Record record = this._activeRecord;
				if (record != null)
				{
					RecordDeactivatingEventArgs args = new RecordDeactivatingEventArgs(this._activeRecord);
					this.RaiseRecordDeactivating( args );

					// This should return false if cancelled.
					if ( args.Cancel )
						return false;

					DataRecord r = record as DataRecord;

					if (r != null && 
						r.IsDataChanged && 
						(this.UpdateMode != UpdateMode.OnUpdate) &&
						r.Update() == false)
					{
						return false;
					}
				}

				// We need to set it to null first otherwise we may get infinite recursion. When 
				// the filter state is dirtied, an attempt will be made to delete the record and we 
				// block that delete code if the record is the active record.
				//
				Record clearedRecord = _activeRecord;
				this._activeRecord = null;
				if (null != clearedRecord)
					clearedRecord.OnActiveRecordChanged();

				// Finish up with pending work before returning.
				this.ProcessRecordWithPendingFilterHelper(clearedRecord);
			}

			return true;
		}
		#endregion //OnActiveRecordCleared
    
		#region OnAfterApplyCustomizations

		/// <summary>
		/// Regenerating styles after customizations load is deferred through the async path.
		/// </summary>
		internal void OnAfterApplyCustomizations()
		{
            this.InvalidateGeneratedStylesAsync();
        }
        #endregion //OnAfterApplyCustomizations
	    
		#region OnBeforeApplyCustomizations

		internal void OnBeforeApplyCustomizations()
		{
		}

		#endregion //OnBeforeApplyCustomizations	
    
		#region OnCurrentRecordListControlSelectionChanged

		/// <summary>
		/// Only a single added or removed item maps to an activation change; selection changes with
		/// several items are ignored here.
		/// </summary>
		internal void OnCurrentRecordListControlSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (e.AddedItems.Count == 1)
			{
				SetActiveRecord(e.AddedItems[0] as Record, false);
			}
			else if (e.RemovedItems.Count == 1)
			{
				SetActiveRecord(null, false);
			}
		}
		#endregion //OnCurrentRecordListControlSelectionChanged	

		#region OnAutoSizeAllRecordsChanged
		/// <summary>
		/// _fieldLayoutAutoSizeAllRecordsCount goes up or down with each layout's state. Losing the
		/// state resets the tracked depth. Gaining it raises the depth, for example from the reset
		/// value to 3 when the layout's MaxRecordManagerDepth is 3.
		/// </summary>
		internal void OnAutoSizeAllRecordsChanged(FieldLayout fl, bool hasAllRecords)
		{
			_fieldLayoutAutoSizeAllRecordsCount += hasAllRecords ? 1 : -1;

			if (hasAllRecords == false)
			{
				this.ResetAllRecordsAutoSizeMaxDepth();
				return;
			}

			_allRecordsAutoSizeMaxDepth = Math.Max(_allRecordsAutoSizeMaxDepth, fl.MaxRecordManagerDepth);
		}
		#endregion //OnAutoSizeAllRecordsChanged

		#region OnAutoSizePending

		/// <summary>
		/// Layouts are appended without checking for duplicates. A new async pass is set up only
		/// when none is running or already pending.
		/// </summary>
		internal void OnAutoSizePending( FieldLayout fieldLayout ) 
		{
			if (this._fieldLayoutsAutoSizePending == null)
				this._fieldLayoutsAutoSizePending = new List<FieldLayout>();

			this._fieldLayoutsAutoSizePending.Add(fieldLayout);

            if (_processingFieldAutoSize == false && null == this._pendingFieldAutoSize)
				this.SetupAsyncAutoSize();
		}
        #endregion //OnAutoSizePending	

        #region OnFieldLayoutTemplateGeneration

        /// <summary>
        /// Once set, this flag lets InvalidateGeneratedStylesAsync do work.
        /// </summary>
        internal void OnFieldLayoutTemplateGeneration()
        {
            _haveAnyTemplatesBeenGenerated = true;
        }

        #endregion // OnFieldLayoutTemplateGeneration	
        
        #region OnFormatSettingsInvalidated

        /// <summary>
        /// Ignored until a default field layout exists. Format settings are rebuilt first and
        /// grouping is cleared afterwards.
        /// </summary>
        internal void OnFormatSettingsInvalidated()
        {
            if (this.DefaultFieldLayout == null)
                return;

            // we need to initialize the style generator now
            this.InvalidateFormatSettings();

            this.ClearGroupBy();
        }

        #endregion //OnFormatSettingsInvalidated
	    
		#region OnIsFocusWithinChanged

		/// <summary>
		/// On losing focus, edit mode is forced to end only when the presenter isn't visible. A
		/// changed data record is committed only in the two "or lost focus" update modes.
		/// </summary>
		internal void OnIsFocusWithinChanged( bool gotFocus )
		{
			if ( gotFocus == false )
			{
				// If we are not visible then force the end of the edit mode.
				EndEditMode( true, !base.IsVisible );

				switch (this.UpdateMode)
				{
					default:
						return;
					case UpdateMode.OnRecordChangeOrLostFocus:
					case UpdateMode.OnCellChangeOrLostFocus:
						// This really only is needed for data records.
						//
						DataRecord dr = this.ActiveRecord as DataRecord;

						if (null != dr && dr.IsDataChangedSinceLastCommitAttempt)
							dr.Update();
						break;
				}
				
				return;
			}

            // On gaining focus, when the presenter itself is the focused element of its scope,
            // focus moves to the active cell's presenter, or else to the active record's
            // presenter.
            DependencyObject focusScope = FocusManager.GetFocusScope(this);

            if (focusScope != null && FocusManager.GetFocusedElement(focusScope) == this)
            {
                Cell cell = this.ActiveCell;
                CellValuePresenter cvp = cell != null ? cell.AssociatedCellValuePresenter : null;

                if (cvp != null)
                {
                    cvp.FocusIfAppropriate();
                    return;
                }

                Record record = this.ActiveRecord;
                RecordPresenter rp = record != null ? record.AssociatedRecordPresenter : null;

                if (rp != null)
                    rp.FocusIfAppropriate();
            }
        }
        #endregion //OnIsFocusWithinChanged	
    
		#region OnRecordExpandStateChanged

		internal bool OnRecordExpandStateChanged( Record record, bool isExpanded )				
		{
			return OnRecordExpandStateChanged(record, isExpanded, false);
		}

		/// <summary>
		/// An undo list is gathered only when undo is requested and enabled. The undo action
		/// records the opposite state, so undoing reverses the change for every record collected.
		/// </summary>
		internal bool OnRecordExpandStateChanged(Record record, bool isExpanded, bool addToUndo)
		{
			List<Record> recordsChanged = addToUndo && this.IsUndoEnabled ? new List<Record>() : null;

			bool ret = this.OnRecordExpandStateChanged(record, isExpanded, recordsChanged);

			if (ret && recordsChanged != null)
				this.History.AddUndoActionInternal(new RecordExpansionAction(recordsChanged, !isExpanded));

			return ret;
		}

		/// <summary>
		/// Collapsing a record that contains the cell being edited first ends that edit, keeping
		/// the value. If the cell stays in edit mode, the collapse is abandoned before the
		/// collapsing event is raised.
		/// </summary>
		internal bool OnRecordExpandStateChanged(Record record, bool isExpanded, List<Record> recordsChanged)
		{
			if (isExpanded)
			{
				RecordExpandingEventArgs args1 = new RecordExpandingEventArgs(record);
				this.RaiseRecordExpanding(args1);

				if (args1.Cancel)
					return false;
			}
			else
			{
				// if the records to be collapsed include the edit cell,
				// exit edit mode using the current value
				Cell ac = this.ActiveCell;
				if (ac != null && ac.IsInEditMode && ac.Record != null && record.IsTrivialAncestorOf(ac.Record))
				{
					ac.EndEditMode(true, false);

					if (ac.IsInEditMode)
						return false;
				}

				RecordCollapsingEventArgs args2 = new RecordCollapsingEventArgs(record);
				this.RaiseRecordCollapsing(args2);

				if (args2.Cancel)
					return false;
			}


			// SetIsExpanded may refuse the change, so the resulting state is read back before the
			// completed event is raised.
			record.SetIsExpanded(isExpanded, recordsChanged);

			if (record.IsExpanded != isExpanded)
				return false;

			if (isExpanded)
			{
				RecordExpandedEventArgs args1 = new RecordExpandedEventArgs(record);
				this.RaiseRecordExpanded(args1);
			}
			else
			{
				RecordCollapsedEventArgs args2 = new RecordCollapsedEventArgs(record);
				this.RaiseRecordCollapsed(args2);
			}

			return true;
		}
		#endregion //OnRecordExpandStateChanged

		#region OnRootCollectionChanged

		/// <summary>
		/// On the UI thread the data source is coerced again and any pending async call is
		/// forgotten. From other threads, synchronous controls block on a Send-priority Invoke.
		/// Other controls queue one DataBind-priority call, which _asyncChangePending keeps from
		/// repeating until it runs.
		/// </summary>
		internal void OnRootCollectionChanged()
		{
			if (this.CheckAccess())
			{
				this.CoerceValue(DataSourceInternalProperty);

				this._asyncChangePending = null;
			}
			else
			{
				if (this.IsSynchronousControl)
				{
					this.Dispatcher.Invoke(DispatcherPriority.Send, new GridUtilities.MethodDelegate( this.OnRootCollectionChanged ) );
				}
				else
				{
					if (this._asyncChangePending == null)
						this._asyncChangePending = this.Dispatcher.BeginInvoke(DispatcherPriority.DataBind, new GridUtilities.MethodDelegate( this.OnRootCollectionChanged ) );
				}
			} 
		}
		#endregion //OnRootCollectionChanged	

        #region ProcessLayoutUpdated

        /// <summary>
        /// Unsubscribes itself first so it runs once per wiring. It copies and then clears the
        /// callback list, so callbacks that queue more work add to an empty list rather than to the
        /// array being run.
        /// </summary>
        private void ProcessLayoutUpdatedCallbackList(object sender, EventArgs e)
        {
            this.LayoutUpdated -= ProcessLayoutUpdatedCallbackList;

            // Process the callbacks in the correct order
            if (_layoutUpdatedCallbacks != null && _layoutUpdatedCallbacks.Count > 0)
            {
                GridUtilities.MethodDelegate[] callbacks = _layoutUpdatedCallbacks.ToArray<GridUtilities.MethodDelegate>();

                _layoutUpdatedCallbacks.Clear();

                // Null entries sort first. When the targets differ, a callback whose target is a
                // DataPresenterBase sorts after the other one, so work on other objects runs
                // before the presenter's own.
                Comparison<GridUtilities.MethodDelegate> comparison = delegate(GridUtilities.MethodDelegate d1, GridUtilities.MethodDelegate d2)
                {
                    if (d1 == null)
                    {
                        if (d2 == null)
                            return 0;

                        return -1;
                    }

                    if (d2 == null)
                        return 1;

                    if (d1.Target != d2.Target)
                    {
                        if (d1.Target is DataPresenterBase)
                            return 1;

                        if (d2.Target is DataPresenterBase)
                            return -1;
                    }

                    return 0;
                };


                CoreUtilities.SortMergeGeneric<GridUtilities.MethodDelegate>(callbacks, CoreUtilities.CreateComparer<GridUtilities.MethodDelegate>(comparison));

                foreach (GridUtilities.MethodDelegate callback in callbacks)
                    callback();
            }
        }

        #endregion //ProcessLayoutUpdated

        #region ProcessRecordWithPendingFilterHelper

        /// <summary>
        /// Passing null flushes any cached record. Otherwise only a matching record is processed.
        /// The cache is cleared before DirtyFilterState, and the filter is dirtied only when its
        /// layout reevaluates filters on data change.
        /// </summary>
        internal void ProcessRecordWithPendingFilterHelper(Record record)
        {
            Record pendingRecord = this._activeRecordWithPendingDirtyFilterState;
            if (null != pendingRecord)
            {
                // if the records match or we're just trying to dump the cached
                // record then reevaluate the filter state
                if (pendingRecord == record || null == record)
                {
                    this._activeRecordWithPendingDirtyFilterState = null;
                    FieldLayout fl = pendingRecord.FieldLayout;
                    if (null != fl && fl.ReevaluateFiltersOnDataChangeResolved)
                        pendingRecord.DirtyFilterState();
                }
            }
        }

        #endregion // ProcessRecordWithPendingFilterHelper	

        #region QueueNestedContentInitializationRequest

        /// <summary>
        /// The layout callback is wired only when the queue goes from empty to non-empty, so a
        /// burst of requests shares one callback.
        /// </summary>
        internal void QueueNestedContentInitializationRequest(RecordPresenter rp)
        {
            if (this._recordsPendingNestedContentInitialization == null)
                this._recordsPendingNestedContentInitialization = new Queue<RecordPresenter>();

            if (this._recordsPendingNestedContentInitialization.Count == 0)
                this.WireLayoutUpdated(new GridUtilities.MethodDelegate(this.OnLayoutUpdated));

            this._recordsPendingNestedContentInitialization.Enqueue(rp);
        }

        #endregion //QueueNestedContentInitializationRequest	
        
        #region ResetAllRecordsAutoSizeMaxDepth
        /// <summary>
        /// Sets the value that OnAutoSizeAllRecordsChanged raises through Math.Max.
        /// </summary>
        internal void ResetAllRecordsAutoSizeMaxDepth()
		{
			_allRecordsAutoSizeMaxDepth = -2;
		}
		#endregion //ResetAllRecordsAutoSizeMaxDepth

		#region ResetGroupBySettings

		/// <summary>
		/// Only layouts with group-by sort fields have their sorted fields cleared.
		/// </summary>
		internal void ResetGroupBySettings()
		{
			if (this.FieldLayouts != null)
			{
				foreach (FieldLayout fieldLayout in this.FieldLayouts)
				{
					if (fieldLayout.HasGroupBySortFields)
						fieldLayout.SortedFields.Clear();
				}
			}
		}
		#endregion //ResetGroupBySettings

		#region ResetItemsPanel

		/// <summary>
		/// The panel is remeasured and its settings synced with the current record list control;
		/// the default layout is reset even when there is no panel.
		/// </summary>
		internal void ResetItemsPanel()
		{
			Panel panel = this.CurrentPanel;

			if (panel != null)
			{
				panel.InvalidateMeasure();
				
				// Set the logical orientation in synch with the View Panel in the 
				// current record list control
				SetPanelSettings(this._currentRecordListControl, null);
			}

			FieldLayout fl = this.DefaultFieldLayout;

			if (fl != null)
				fl.Reset();
		}
		#endregion //ResetItemsPanel	

		#region ResumeEndEditOnScroll

		/// <summary>
		/// Each call undoes one suspension by lowering _endEditOnScrollSuspendCount.
		/// </summary>
		internal void ResumeEndEditOnScroll()
		{
			this._endEditOnScrollSuspendCount--;
		}

		#endregion // ResumeEndEditOnScroll

        #region ResumeInitializeRecordFor

        /// <summary>
        /// Suspensions stack: the current record plus a list. Resuming the current record promotes
        /// the last list entry. For example, with A current and [B, C] listed, resuming A makes C
        /// current and leaves [B]. Resuming any other record removes it from the list, and an
        /// emptied list is set to null.
        /// </summary>
        internal void ResumeInitializeRecordFor(Record record)
        {
            // Simple case where the record matches the record that is pending
            if (record == _initializeRecordSuspendedFor)
            {
                _initializeRecordSuspendedFor = null;

                // If there is a list of records pending initialization...
                if (null !=_initializeRecordSuspendedFor_List)
                {
                    // ... remove the last element in the list...
                    int lastIndex = _initializeRecordSuspendedFor_List.Count - 1;
                    if (lastIndex >= 0)
                    {
                        _initializeRecordSuspendedFor = _initializeRecordSuspendedFor_List[lastIndex];
                        _initializeRecordSuspendedFor_List.RemoveAt(lastIndex);
                    }

                    // ... and if the list is empty after removing this element, clear out the list itself.
                    if (0 == lastIndex)
                        _initializeRecordSuspendedFor_List = null;
                }
            }
            else if (null != _initializeRecordSuspendedFor_List)
            {
                // Otherwise if the list exists, remove this record
                _initializeRecordSuspendedFor_List.Remove(record);

                // ... and if the list is empty after removing this element, clear out the list itself to
                // avoid calling code where this condition occurs unnecessarily.
                if (0 == _initializeRecordSuspendedFor_List.Count)
                    _initializeRecordSuspendedFor_List = null;
            }
        }
        
        #endregion // ResumeInitializeRecordFor	

        #region SelectNewSelection
        /// <summary>
        /// Returns false if the active cell won't leave edit mode or the changing event is
        /// cancelled. The selection is updated only after both checks pass.
        /// </summary>
        internal bool SelectNewSelection(Type type, Infragistics.Windows.DataPresenter.DataPresenterBase.SelectedItemHolder selected)
        {
            if (null != this.ActiveCell)
			{
				// if the edit failed to end then cancel the current selection op
				//
				if (!this.ActiveCell.EndEditMode())
					return false;
			}
	
			Events.SelectedItemsChangingEventArgs args = new Events.SelectedItemsChangingEventArgs(type, selected);
            this.RaiseSelectedItemsChanging( args );

            //  args.Cancel indicated that user wasnt happy changing the selection.
            // We want the outer SelectItem iterator to know to stop processing
            // also.
            if (args.Cancel)
                return false;

            this.UpdateSelectedItems(selected);

			Events.SelectedItemsChangedEventArgs args2 = new Events.SelectedItemsChangedEventArgs(type);            
            this.RaiseSelectedItemsChanged( args2 );

            return true;
        }
        #endregion //SelectNewSelection    
    
		#region SetActiveCell

        /// <summary>
        /// Throws for a cell of another presenter, and ignores a cell without a record. Activating
        /// a cell of a different record first activates that record. If the record didn't change,
        /// the activation stops and _activeCell is re-read from ActiveCell.
        /// </summary>
        private void SetActiveCell(Cell newValue)
        {
			base.VerifyAccess();

			if (newValue == _activeCell)
				return;

			if (null != newValue) 
			{
				if (null == newValue.Record)
					return;
          
				if (newValue.Record.DataPresenter != this)
				{
					throw new ArgumentException(GetString("LE_ArgumentException_9"));    
				}
			}

			// If the record is not active and we're not clearing the 
			// cell, we should just activate the record.
			//
			if (null != newValue && newValue.Record != this.ActiveRecord)
			{
				this.ActiveRecord = newValue.Record;

				// Make sure the active record is the same as the record for the 
				// new cell after we try to activate it. If the record failed to
				// change then we should not try to continue with changing the 
				// cell.
				//
				if (this.ActiveRecord != newValue.Record)
				{
					_activeCell = this.ActiveCell;
					return;
				}
			}
				
			// Deactivate the current cell
			Cell oldActiveCell = this._activeCell;
			// Clearing the old cell can be cancelled; a still-set _activeCell means it was, and
			// the new cell isn't activated.
			if (null != oldActiveCell)
			{
                this.ClearActiveCell(this._forceClearActiveRecord, true);

				// cancel of the ActiveCell change
				if (null != _activeCell)
					return;
			}

			// Activate the new cell
			if (null != newValue)
			{
                CellActivatingEventArgs cancelArgs = new CellActivatingEventArgs(newValue);
                this.RaiseCellActivating(cancelArgs);

				// On cancellation the old cell is still notified when it was actually cleared.
				if (cancelArgs.Cancel)
				{
					// Notify the old cell too 
					if (this._activeCell != oldActiveCell && oldActiveCell != null)
						oldActiveCell.OnActiveCellChanged();

					return;
				}
			}

			this._activeCell = newValue;


			if (this._activeCell != null)
			{
				// If the record we are trying to set the cell on is 
				// not actually the active record then
				// we need to just drop out of this method
				//
				if (_activeRecord == null || _activeRecord != _activeCell.Record)
				{
					this._activeCell = null;
				}
				else
				{
					RecordPresenter rp = this._activeRecord.AssociatedRecordPresenter;
					if (null != rp)
					{
						Field field = _activeCell.Field;
						// The cell is linked to its value presenter only when the record has a
						// presenter and one exists for the field.
						CellValuePresenter valuePresenter = CellValuePresenter.FromRecordAndField(_activeCell.Record, field);

						if (null != valuePresenter)
						{
							this._activeCell.AssociatedCellValuePresenterInternal = valuePresenter;
						}
					}

					// The above call may have caused the active cell or active record to be 
					// changed if the cell was not visible.
					if (null != this._activeCell)
					{
						// Notify the active cell changed first so it can unwire itself before all the other
						// stuff happens.
						this._activeCell.OnActiveCellChanged();
					}
				}
			}

			// Notify the old cell too
			if (oldActiveCell != null)
				oldActiveCell.OnActiveCellChanged();

			// The above call may have caused the active cell to be 
			// changed if the cell was not visible.
			if (null != _activeCell)
			{
				CellActivatedEventArgs args = new CellActivatedEventArgs(this._activeCell);
				this.RaiseCellActivated(args);
			}
        }
        #endregion //SetActiveCell	
		#endregion //Internal Methods

		#endregion //Methods
    }
	#endregion //DataPresenterBase
}
