using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

using Infragistics.Windows;
using Infragistics.Collections;
using Infragistics.Windows.Controls;	// ToolWindow
using Infragistics.Windows.DataPresenter.Events;
using Infragistics.Windows.Reporting;
using Infragistics.Windows.Selection;
using Infragistics.Windows.Tiles;
using Infragistics.Windows.Virtualization;

namespace Infragistics.Windows.DataPresenter
{
    #region DataPresenterBase Class

    public abstract partial class DataPresenterBase
    {
        #region Methods

        #region Public Methods

        #region Export

		/// <summary>
		/// Exports the contents of this DataPresenter using the specified exporter.
		/// </summary>
		/// <param name="exporter">The object that performs the export.</param>
		/// <param name="options">Options specifying which records should be exported.</param> 
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void Export(IDataPresenterExporter exporter, IExportOptions options)
		{
			if (null == exporter)
				throw new ArgumentNullException("exporter");

			if (null == options)
				throw new ArgumentNullException("options");

			// the DataPresenterBase COULD have a DataSource set, but keep it simple for now

			DataPresenterExportControl exportPresenter = new DataPresenterExportControl(this, exporter);
			try
			{
				((ISupportInitialize)exportPresenter).BeginInit();

				exportPresenter.IsExporting = true;

				exportPresenter.CurrentViewInternal = new ExportView();
				exportPresenter.CloneSourceDataPresenter(null, options);

				// Moved EndInit call below call to CloneSourceDataPresenter to ensure that the extselectionhelper is created and 
				// its WeakItemEventListener set. If we don't do this then certain logic (e.g. StopTrackingTonextItem) will not get called.
				((ISupportInitialize)exportPresenter).EndInit();

				//initialize all the generators
				foreach (FieldLayout exportFieldLayout in exportPresenter.FieldLayouts)
				{
					exportFieldLayout.EnsureStyleGeneratorInitialized();

					// NET 3.5 SP1 changes
					// When we cleared the FrameworkElement's Style and FrameworkContentElement.Triggers in the 
					// CopyStyle method, doing so no longer cleared all the contained objects therefore there was no longer 
					// a need to temporarily cache the templates. However, this resulted in some issues that should be resolved 
					// so we'll still clear them as we always did but then assign them after we generate the new template.
					//
					exportFieldLayout.VerifyStyleGeneratorTemplates();

				}

				exporter.BeginExport(exportPresenter, options);

				// once the exporter is set up, process the records and let the exporter know
				// when the export is complete.
				exportPresenter.BindToDataSource();

				bool cancelled = !exportPresenter.ProcessRecords(options);

				exporter.EndExport(cancelled);
			}
			finally
			{
				exportPresenter.OnEndExport();
				exportPresenter.IsExporting = false;
			}
		}

		#endregion //Export

        #region GetCellsInView

        /// <summary>
        /// Returns a list of <see cref="VisibleDataBlock"/> each of which contains a sorted list of <see cref="Cell"/> objects that are currently visible.
        /// </summary>
        /// <value>
        /// <para class="body">
		/// Returns a list of <see cref="VisibleDataBlock"/> each of which contains a sorted list of <see cref="Cell"/> objects that are currently visible in logical horizontal order.
		/// </para>
        /// </value>
        /// <remarks>
		/// <seealso cref="VisibleDataBlock"/>
		/// <seealso cref="DataPresenterBase.GetRecordsInView"/>
        /// </remarks>
        public List<VisibleDataBlock> GetCellsInView()
        {
            return VisibleDataBlock.Create(this);
        }

        #endregion //GetCellsInView

        #region GetRecordFromDataItem

        /// <summary>
        /// Returns the <see cref="DataRecord"/> corresponding to the specified data object
        /// </summary>
		/// <returns>Data record or null if none are found matching the specified object.</returns>
        /// <remarks>
        /// <para class="body">
        /// This method will only return Records corresponding to	underlying data objects in Bound scenarios.  
        /// It will return null if no record was found or if an Unbound DataRecord was passed in.  
        /// </para>
        /// </remarks>
		/// <param name="dataItem">The data object whose <see cref="DataRecord"/> is to be returned.</param>
		/// <param name="recursive">Indicates whether this method should search for the newly added record in this instance and subsequent levels of hierarchy (true) or just in the DataPresenter instance itself (false).</param>
        /// <seealso cref="DataRecord"/>
        /// <seealso cref="Data.RecordManager.MoveTo(DataRecord)"/>
        /// <seealso cref="DataPresenterBase.GetRecordsInView"/>
        /// <seealso cref="DataPresenterBase.DataSource"/>
        public DataRecord GetRecordFromDataItem(object dataItem, bool recursive)
        {
            if ( dataItem == null )
                throw new ArgumentNullException("dataItem");

            DataRecord record = ((DataRecordCollection)this.RecordManager.Unsorted).GetDataRecordFromDataItem( dataItem, recursive );

            if ( record != null && record.DataPresenter != this )
            {
                string message = GetString("LE_ArgumentException_7");
                throw new ArgumentException(message);
            }

            return record;
        }

        #endregion //GetRecordFromDataItem

        #region GetRecordsInView

        /// <summary>
        /// Returns a collection of records that are currently visible.
        /// </summary>
        /// <param name="recursive">Indicates whether child records should be included in the return value.</param>
        /// <value>
        /// <para class="body">
		/// Returns an array of <see cref="Record"/> objects that represent the records that are currently visible.
		/// </para>
        /// <para class="note">
        /// <b>Note:</b> The order of the records in this collection is not necessarily in any logical order.
		/// </para>
        /// </value>
        /// <remarks>
		/// <seealso cref="RecordManager.MoveFirst"/>
		/// <seealso cref="RecordManager.MoveLast"/>
		/// <seealso cref="DataPresenterBase.GetRecordsInView"/>
		/// <seealso cref="DataPresenterBase.GetRecordsInView"/>
        /// </remarks>
        public Record[] GetRecordsInView( bool recursive )
		{
			return this.GetRecordsInView(recursive, false);
		}

		// Added an optional ignoreAnimations flag
		internal Record[] GetRecordsInView(bool recursive, bool ignoreAnimations)
        {
			// Added an optional ignoreAnimations flag
			List<RecordPresenter> presenters = this.GetRecordPresentersInView(recursive, ignoreAnimations);

			Record[] records = new Record[presenters.Count];

			for (int i = 0; i < presenters.Count; i++)
			{
				records[i] = presenters[i].Record;
			}

			return records;
        }

		// packaged in framework 
		internal List<RecordPresenter> GetRecordPresentersInView(bool recursive, bool ignoreAnimations )
		{
			if (_invalidateGeneratedStylesPending)
				this.OnInvalidateGeneratedStyles();

			// Call UpdateLayout to make sure previous pending layout
			// cycles are completed for a freshly consumed style
			this.UpdateLayout();

			List<RecordPresenter> recordPresenters = new List<RecordPresenter>();

			Panel currentPanel = this.CurrentPanel;

			if (null != currentPanel)
				this.GetRecordPresentersInViewHelper(
					currentPanel,
					currentPanel,
					recordPresenters,
					recursive && this.CurrentViewInternal.IsNestedPanelsSupported,
					false,
					false,
					false,
					null,
					ignoreAnimations);

			return recordPresenters;
		}

		private void GetRecordPresentersInViewHelper(FrameworkElement parent,
			Panel topLevelPanel,
			List<RecordPresenter> recordPresenters,
			bool recursive,
			bool onlyFullyInViewInXDimension,
			bool onlyFullyInViewInYDimension,
			bool excludeFixedRootRecords,
			Type restrictToRecordType,
			// Added an optional ignoreAnimations flag
			bool ignoreAnimations)
		{
			RecordPresenter recordCollectionParent = Utilities.GetDescendantFromType<RecordPresenter>(parent, true, null, typeof(RecordCellAreaBase));

			if (recordCollectionParent == null)
				return;

            bool	isFlatView	= this.IsFlatView;
            Visual  stayWithin  = VisualTreeHelper.GetParent( parent ) as Visual;

			// the RecordCollectionPresenter will be the nearest RecordPresenter's parent panel
            Panel tempPanel = topLevelPanel;
            DependencyObject last = recordCollectionParent;
            while ( null != tempPanel )
            {
                tempPanel	= Utilities.GetAncestorFromType( last, typeof( Panel ), true, stayWithin ) as Panel;
                if ( tempPanel is IViewPanel || tempPanel is IEmbeddedVisualPaginator )
                {
                    break;
                }
                else
                {
                    last = tempPanel;
                }
            }

			if (tempPanel == null)
				return;

			// The ActualWidth of the topLevelPanel won't be accurate when it
			// is inside of a ScrollContentPresenter.
			// Instead we should use the ScrollContentPresenter for these purposes
			Rect panelRect;
			ScrollContentPresenter scrollContentPresenter = Utilities.GetAncestorFromType(topLevelPanel, typeof(ScrollContentPresenter), true, this) as ScrollContentPresenter;

			if (scrollContentPresenter != null)
				panelRect = new Rect(new Size(scrollContentPresenter.ActualWidth, scrollContentPresenter.ActualHeight));
			else
				panelRect = new Rect(new Size(topLevelPanel.ActualWidth, topLevelPanel.ActualHeight));
			
			IList children;
			if (tempPanel is RecyclingItemsPanel)
				children = ((RecyclingItemsPanel)tempPanel).ChildElements;
			else
				children = tempPanel.Children;

			TilesPanelBase tilesPanel = tempPanel as TilesPanelBase;

            // Columns.SplitPane
            // we may now use the actual collection
            //
            foreach (UIElement element in children)
            {
                RecordPresenter rp = element as RecordPresenter;

                if (rp == null)
                {
                    rp = Utilities.GetDescendantFromType(element, typeof(RecordPresenter), true) as RecordPresenter;

					if (null == rp)
						continue;
                }

				if (rp.Visibility != Visibility.Visible ||
					rp.Opacity < 0.0001 ||
					rp.Record.RecordType == RecordType.HeaderRecord)
					continue;

				if (restrictToRecordType != null && !restrictToRecordType.IsAssignableFrom(rp.Record.GetType()))
					continue;

				GeneralTransform transform = null;
				Rect rpRect = Rect.Empty;
				Rect idealRPrect = Rect.Empty;

				if (ignoreAnimations && tilesPanel != null)
				{
					// Get the 'ideal' in view rect from the tiles panel
					rpRect = tilesPanel.GetInViewRect(element);

					// 0 sized rects will not be considered in view
					if (rpRect.IsEmpty)
						continue;

					idealRPrect = new Rect(element.RenderSize);
				}
				else
				{
					transform = rp.TransformToAncestor(topLevelPanel);
					if (transform != null)
						rpRect = new Rect(transform.Transform(new Point(0, 0)), new Size(rp.ActualWidth, rp.ActualHeight));
					else
						rpRect = new Rect(rp.TranslatePoint(new Point(0, 0), topLevelPanel), new Size(rp.ActualWidth, rp.ActualHeight));

					if (!rpRect.IntersectsWith(panelRect))
						continue;
				}

				bool parentsAreVisible = true;

				DependencyObject ancestorToCheck = VisualTreeHelper.GetParent(rp);

				while (parentsAreVisible && ancestorToCheck != null && ancestorToCheck != tempPanel)
				{
					FrameworkElement ancestorElement = ancestorToCheck as FrameworkElement;

					if (ancestorElement != null)
					{
						if (ancestorElement.Visibility != Visibility.Visible ||
							ancestorElement.Opacity < 0.0001)
						{
							parentsAreVisible = false;
							continue;
						}
					}

					ancestorToCheck = VisualTreeHelper.GetParent(ancestorToCheck);
				}

				if (!parentsAreVisible)
					continue;

				bool shouldAdd = rp.ShouldDisplayRecordContent && rp.Record.OccupiesScrollPosition;

				if (excludeFixedRootRecords)
				{
					if (shouldAdd && rp.Record.IsFixed)
						shouldAdd = false;
				}

				if (shouldAdd)
				{
					FrameworkElement rcs = rp.GetRecordContentSite();

					if (rcs != null)
					{
						if (!idealRPrect.IsEmpty)
						{
							if (onlyFullyInViewInXDimension && !GridUtilities.AreClose(idealRPrect.Width, rpRect.Width))
								shouldAdd = false;

							if (onlyFullyInViewInYDimension && !GridUtilities.AreClose(idealRPrect.Height, rpRect.Height))
								shouldAdd = false;
						}
						else
						{
							transform = rcs.TransformToAncestor(topLevelPanel);
							if (transform != null)
								rpRect = new Rect(transform.Transform(new Point(0, 0)), new Size(rcs.ActualWidth, rcs.ActualHeight));
							else
								rpRect = new Rect(rcs.TranslatePoint(new Point(0, 0), topLevelPanel), new Size(rcs.ActualWidth, rcs.ActualHeight));

							if (onlyFullyInViewInXDimension)
							{
								if ( rpRect.Left < panelRect.Left || rpRect.Right > panelRect.Right )
									shouldAdd = false;
								else
								{
									RectangleGeometry clip = rp.InternalClip as RectangleGeometry;
									if (clip != null)
									{
										Rect clipRect = clip.Bounds;
										if (clipRect.Width < rpRect.Width)
											shouldAdd = false;
									}
								}
							}

							if (onlyFullyInViewInYDimension)
							{
								if (rpRect.Top < panelRect.Top || rpRect.Bottom > panelRect.Bottom)
									shouldAdd = false;
								else
								{
									RectangleGeometry clip = rp.InternalClip as RectangleGeometry;
									if (clip != null)
									{
										if (clip.Bounds.Height < rpRect.Height)
											shouldAdd = false;
									}
								}
							}
						}
					}
				}

				if (shouldAdd)
					recordPresenters.Add(rp);

				// if this record is expanded add its children record presenters.
				if (recursive && !isFlatView && rp.IsExpanded)
					this.GetRecordPresentersInViewHelper(rp,
															topLevelPanel,
															recordPresenters,
															recursive,
															onlyFullyInViewInXDimension,
															onlyFullyInViewInYDimension,
															false,
															restrictToRecordType,
															ignoreAnimations);
            }

        }

        #endregion //GetRecordsInView

        #region HasRegisteredFieldChoosers

        internal bool HasRegisteredFieldChoosers()
        {            
            return null != _registeredFieldChoosers && 
                GridUtilities.GetCountNonOptimized(_registeredFieldChoosers) > 0;
        }

        #endregion //HasRegisteredFieldChoosers

        #region LoadCustomizations

        /// <summary>
        /// Loads the DataPresenter customizations from a stream.
        /// </summary>
        /// <param name="stream">Customizations will be read from this stream.</param>
        /// <seealso cref="SaveCustomizations(Stream)"/>
		public void LoadCustomizations(Stream stream)
		{
			this.CustomizationsManager.LoadCustomizations(stream);
		}

        /// <summary>
        /// Loads the DataPresenter customizations from an XML string.
        /// </summary>
        /// <param name="Customizations">XML encoded string containing customization information.</param>
        /// <seealso cref="SaveCustomizations()"/>
		public void LoadCustomizations(string Customizations)
		{
			this.CustomizationsManager.LoadCustomizations(Customizations);
		}

        #endregion //LoadCustomizations

        #region RegisterFieldChooser

        internal void RegisterFieldChooser(FieldChooser fieldChooser)
        {
            if (null == _registeredFieldChoosers)
                _registeredFieldChoosers = new WeakList<FieldChooser>();

            if (!_registeredFieldChoosers.Contains(fieldChooser))
                _registeredFieldChoosers.Add(fieldChooser);
        }

        #endregion //RegisterFieldChooser

        #region SaveCustomizations

        /// <summary>
        /// Saves the DataPresenter customizations to a stream.
        /// </summary>
        /// <param name="stream">Customizations will be stored in this stream.</param>
        /// <seealso cref="LoadCustomizations(Stream)"/>
		public void SaveCustomizations(Stream stream)
		{
			this.CustomizationsManager.SaveCustomizations(stream);
		}

        /// <summary>
        /// Saves the DataPresenter customizations to an XML string.
        /// </summary>
        /// <seealso cref="LoadCustomizations(string)"/>
		public string SaveCustomizations()
		{
			return this.CustomizationsManager.SaveCustomizations();
		}

        #endregion //SaveCustomizations

        #region ShowFieldChooser

        /// <summary>
        /// Displays a dialog in which the user can drag-and-drop Fields onto or off of the Control.
        /// </summary>
        /// <seealso cref="FieldChooser"/>
        public void ShowFieldChooser()
        {
            this.ShowFieldChooserHelper(null, true, true, null);
        }

        /// <summary>
        /// Displays a dialog in which the user can drag-and-drop Fields onto or off of the Control.
        /// </summary>
		/// <param name="fieldLayout">The default field layout to show in the FieldChooser</param>
		/// <param name="allowFieldLayoutSelection">Indicates whether the FieldChooser should have a dropdown list that allows the user to switch FieldLayouts.</param>
        /// <seealso cref="FieldChooser"/>
		public void ShowFieldChooser(FieldLayout fieldLayout, bool allowFieldLayoutSelection)
		{
			this.ShowFieldChooserHelper(fieldLayout, allowFieldLayoutSelection, true, null);
		}

        /// <summary>
        /// Displays a dialog in which the user can drag-and-drop Fields onto or off of the Control.
        /// </summary>
		/// <param name="fieldLayout">The default field layout to show in the FieldChooser</param>
		/// <param name="allowFieldLayoutSelection">Indicates whether the FieldChooser should have a dropdown list that allows the user to switch FieldLayouts.</param>
        /// <param name="retainFieldChooser">Indicates whether the same field chooser window should be use the next time the method is called.</param>
        /// <seealso cref="FieldChooser"/>
        public void ShowFieldChooser(FieldLayout fieldLayout, bool allowFieldLayoutSelection, bool retainFieldChooser)
        {
            this.ShowFieldChooserHelper(fieldLayout, allowFieldLayoutSelection, retainFieldChooser, null);
        }

        /// <summary>
        /// Displays a dialog in which the user can drag-and-drop Fields onto or off of the Control.
        /// </summary>
        /// <param name="fieldLayout">The default field layout to show in the FieldChooser</param>
        /// <param name="allowFieldLayoutSelection">Indicates whether the FieldChooser should have a dropdown list that allows the user to switch FieldLayouts.</param>
        /// <param name="retainFieldChooser">Indicates whether the same field chooser window should be use the next time the method is called.</param>
        /// <param name="windowCaption">Caption for the field chooser window.</param>
        /// <seealso cref="FieldChooser"/>
        public void ShowFieldChooser(FieldLayout fieldLayout, bool allowFieldLayoutSelection, bool retainFieldChooser, string windowCaption)
        {
            this.ShowFieldChooserHelper(fieldLayout, allowFieldLayoutSelection, retainFieldChooser, windowCaption);
        }

        private void ShowFieldChooserHelper(FieldLayout fieldLayout, bool allowFieldLayoutSelection, bool retainFieldChooser, string windowCaption)
        {
            ToolWindow toolWindow;

            // Keep track of the field chooser so it can be reused.
            bool initializeWindowSettings = false;
            if (null != _retainedFieldChooserWindow)
            {
                toolWindow = _retainedFieldChooserWindow;
            }
            else
            {
                initializeWindowSettings = true;
                toolWindow = new ToolWindow();
                toolWindow.AllowClose = true;
                toolWindow.ResizeMode = ResizeMode.CanResize;
            }

            if (retainFieldChooser)
                _retainedFieldChooserWindow = toolWindow;

            if (windowCaption != null)
                toolWindow.Title = windowCaption;
            else
            {
                Infragistics.Shared.DynamicResourceString caption = Infragistics.Windows.DataPresenter.Resources.GetDynamicResourceString("FieldChooser_Title");
                toolWindow.SetBinding(ToolWindow.TitleProperty, Utilities.CreateBindingObject("Value", BindingMode.OneWay, caption));
            }

            if (initializeWindowSettings)
            {
                toolWindow.Width = 200;
                toolWindow.Height = 300;
            }

            // We should retain on the retained instance.
            FieldChooser fieldChooser = toolWindow.Content as FieldChooser;

            if(null == fieldChooser)
            {
                fieldChooser = new FieldChooser();
                toolWindow.Content = fieldChooser;
                fieldChooser.DataPresenter = this;
            }

        	fieldChooser.FieldGroupSelectorVisibility = !allowFieldLayoutSelection ? Visibility.Collapsed : (Visibility?)null;

            // Added method to show FieldChooser for a particular
            // FieldLayout
            FieldChooserGroup currentFieldGroup = fieldChooser.CurrentFieldGroup;
            if ( fieldLayout != null && fieldLayout != currentFieldGroup.FieldLayout )
            {
                fieldChooser.CurrentFieldGroup = new FieldChooserGroup(fieldLayout, null);
            }
            
            FieldChooserOpeningEventArgs args = new FieldChooserOpeningEventArgs(toolWindow, fieldChooser);
            this.RaiseFieldChooserOpening(args);

            if (!args.Cancel)
            {
                if (!toolWindow.IsVisible)
                    toolWindow.Show(this);
                else
                    toolWindow.Activate();
            }
        }

        #endregion //ShowFieldChooser

        #region UnregisterFieldChooser

        internal void UnregisterFieldChooser(FieldChooser fieldChooser)
        {
            if (null != _registeredFieldChoosers)
            {
                _registeredFieldChoosers.Remove(fieldChooser);				
            }            
        }

        #endregion //UnregisterFieldChooser

        #endregion //Public Methods

        #region Internal Methods

		#region BringFieldIntoView

		internal void BringFieldIntoView(Field field)
		{
			if (_bypassScrollIntoView)
				return;

			Record[] records = this.GetRecordsInView(true);

			FieldLayout fieldLayout = field.Owner;

			foreach (Record record in records)
			{
				if (record is HeaderRecord || !(record is DataRecord) || record.FieldLayout != fieldLayout)
					continue;

				IViewPanel viewPanel = this.CurrentPanel as IViewPanel;

				if (viewPanel == null)
					break;

				viewPanel.EnsureCellIsVisible(((DataRecord)record).Cells[field]);
				break;
			}
		}

		#endregion //BringFieldIntoView

        #region BumpGroupByAreaStyleVersion

        internal void BumpGroupByAreaStyleVersion()
        {
			GroupByAreaBase groupByArea = this.GetGroupByAreaResolved( false );
			if ( null != groupByArea )
				++groupByArea.StyleVersionNumber;
        }

        #endregion //BumpGroupByAreaStyleVersion

        #region BumpOverallSortVersion

		internal void BumpOverallSortVersion()
		{
			unchecked
			{
				++this.OverallSortVersion;
			}
		}

		#endregion //BumpOverallSortVersion

		// Added RecordsInViewVersion property to facilitate in selecting cells and records in view. 
		// 
		#region BumpRecordsInViewVersion

		internal void BumpRecordsInViewVersion()
		{
			int version = this.RecordsInViewVersion;
			
			if ( int.MaxValue == version )
				version = 1;
			else
				++version;

			this.SetValue( RecordsInViewVersionPropertyKey, version );

			this.RaiseCellsInViewChangedAsyncHelper( );
		}

		#endregion // BumpRecordsInViewVersion

        #region BumpScrollableRecordCountVersion

        internal void BumpScrollableRecordCountVersion()
        {
			_bumpScrollCountOperation = null;
			
			unchecked
			{
				this.ScrollableRecordCountVersion++;
			}
        }

        #endregion //BumpScrollableRecordCountVersion

		#region BumpSortVersion

		internal void BumpSortVersion()
		{
			if (_fieldLayouts == null || _fieldLayouts.Count < 1)
				return;

			foreach (FieldLayout fl in this.FieldLayouts)
			{
				fl.BumpSortVersion();
			}
		}

		#endregion //BumpSortVersion

        #region CalculateNewSelection

        internal SelectedItemHolder CalculateNewSelection(ISelectableItem item, bool clearExistingSelection, bool select)
        {
            SelectedItemHolder newSelection = new SelectedItemHolder(this);

            if (!clearExistingSelection)
            {
                if (!(item is Record) && this.SelectedItems.Cells.Count > 0)
                    newSelection.Cells.InternalAddRange(this.SelectedItems.Cells);

                if (!(item is Cell) && this.SelectedItems.Records.Count > 0)
                    newSelection.Records.InternalAddRange(this.SelectedItems.Records);

                if (this.SelectedItems.Fields.Count > 0)
                    newSelection.Fields.InternalAddRange(this.SelectedItems.Fields);
            }
            else
            {
                bool controlKeyDown = (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control;
                if (controlKeyDown)
                {
                    if (item is Cell || item is Record)
                    {
                        if (this.SelectedItems.Fields.Count > 0)
                            newSelection.SetFields(this.SelectedItems.Fields);
                    }
                }

                if (controlKeyDown && item.GetType() == typeof(Field))
                {
                    if (this.SelectedItems.Cells.Count > 0)
                        newSelection.SetCells(this.SelectedItems.Cells);

                    if (this.SelectedItems.Records.Count > 0)
                        newSelection.SetRecords(this.SelectedItems.Records);
                }
            }

            if (select)
                this.AddToSelectedCollection(newSelection, item);
            else
                this.RemoveFromSelectedCollection(newSelection, item);

			if ( null != item && select )
				this.EnsureItemsWithinMaxSelectedItemsBounds( item, newSelection );

            return newSelection;
        } 
        #endregion //CalculateNewSelection

        #region CalculateNewSelectionRange

        internal SelectedItemHolder CalculateNewSelectionRange(ISelectableItem item, bool clearExistingSelection, bool select)
        {
            SelectedItemHolder newSelection = new SelectedItemHolder(this);

            if (item is Record)
                this.CalculateSelectionRange(item as Record, newSelection, clearExistingSelection, select);
            else if (item is Cell)
                this.CalculateSelectionRange(item as Cell, newSelection, clearExistingSelection, select);
            else if (item is Field)
                this.CalculateSelectionRange(item as Field, newSelection, clearExistingSelection, select);

			this.EnsureItemsWithinMaxSelectedItemsBounds( item, newSelection );

            return newSelection;
        }

        #endregion //CalculateNewSelectionRange

		#region ClearActiveCell

		internal bool ClearActiveCell()
		{
			return this.ClearActiveCell(false, false);
		}

		internal bool ClearActiveCell(bool shutdown)
		{
			return this.ClearActiveCell(shutdown, false);
		}

		internal bool ClearActiveCell(bool shutdown, bool calledFromSetActiveCell)
		{
			if (_activeCell == null)
				return true;

			if (!shutdown)
			{
				if (_activeCell.IsInEditMode)
				{
					_activeCell.EndEditMode();

					if (_activeCell != null && _activeCell.IsInEditMode)
						return false;
				}

				CellDeactivatingEventArgs e = new CellDeactivatingEventArgs(_activeCell);
				this.RaiseCellDeactivating(e);
				if (e.Cancel)
					return false;

				// if during the CellDeactivating event, the active cell is cleared, then return false which will cause 
				// OnMouseLeftButtonDown to set the active cell to the current cell.
				if (_activeCell == null)
					return false;
			}

			// Columns.SplitPane
			Cell oldCell = _activeCell;

			try
			{
				_clearingActiveCell = true;

				// Columns.SplitPane
				// During the property change it will raise the change event which for some
				// reason was calling the method on the old cell after it already called it
				// when it called the method directly below.
				//
				if (calledFromSetActiveCell)
					_activeCell = null;
				else
					this.ActiveCell = null;
			}
			finally
			{
				_clearingActiveCell = false;

				if (shutdown)
					this.EditHelper.ClearCellValuePresenter();
			}

			// Columns.SplitPane
			// During the property change it will raise the change event which for some
			// reason was calling the method on the old cell after it already called it
			// when it called the method directly below.
			// Added a flag to let us know if it was called via SetActiveCell.
			//
			if ( !calledFromSetActiveCell )
				oldCell.OnActiveCellChanged(  );

			return true;
		}

		#endregion //ClearActiveCell
		
		#region ClearActiveRecord

		internal void ClearActiveRecord()
		{
			this.ClearActiveRecord(false);
		}

		// Added support for unbound records.
		//
		internal void ClearActiveRecord(bool force)
		{
			_forceClearActiveRecord = force;
			try
			{
                // When you delete the last active record, set the active cell to null.
                // 
                this.ActiveCell = null;

				// It seems that sometimes when we are clearing an unbound record that
				// we still have an active cell which can cause strange behavior due 
				// to it now being nulled out in this case.
				//
				this.ActiveRecord = null;
			}
			finally
			{
				_forceClearActiveRecord = false;
			}
		}
		#endregion //ClearActiveRecord

        #region ClearAllSelected

        internal bool ClearAllSelected()
        {
            Type type = null;
            if (this.SelectedItems.Cells != null && this.SelectedItems.Cells.Count > 0)
                type = this.SelectedItems.Cells[0].GetType();
            else if (this.SelectedItems.Records != null && this.SelectedItems.Records.Count > 0)
                type = this.SelectedItems.Records[0].GetType();
            else if (this.SelectedItems.Fields != null && this.SelectedItems.Fields.Count > 0)
                type = this.SelectedItems.Fields[0].GetType();
            else
                return true;

            SelectedItemHolder newSelection = new SelectedItemHolder(this);

            bool wasCancelled = !this.SelectNewSelection(type, newSelection);
            if (wasCancelled)
                return false;

            this.SetPivotMember(ref _pivotRecord, null);
            this.SetPivotMember(ref _pivotField, null);
            this.SetPivotMember(ref _pivotCell, null);

            return true;
        }

        #endregion //ClearAllSelected

		#region ClearPendingActiveRecordPresenter

		internal void ClearPendingActiveRecordPresenter()
		{
			if (_pendingActiveRecordPresenter != null)
			{
				// The record presenter may have already had its record cleared so use
				// the record that is being cached on the record presenter.
				_pendingActiveRecordPresenter.ClearContainerForItem(_pendingActiveRecordPresenter.Record);
				
				_pendingActiveRecordPresenter = null;
			}
		}

		#endregion //ClearPendingActiveRecordPresenter

        #region ClearSelectedItemsOfType

        internal bool ClearSelectedItemsOfType(ISelectableItem item)
        {
            if (item is Cell)
                return this.ClearSelectedCells();

            if (item is Field)
                return this.ClearSelectedFields();

            if (item is Record)
                return this.ClearSelectedRecords();

            return false;
        }

        #endregion //ClearSelectedItemsOfType
		
		#region ClearGroupBy

		internal void ClearGroupBy()
		{
			if (null == this.DefaultFieldLayout)
				return;

			if (this.DefaultFieldLayout.HasGroupBySortFields)
			{
				this.DefaultFieldLayout.SortedFields.Clear();
				this.OnProcessSortCriteria(this.DefaultFieldLayout);
			}
		}
		#endregion //ClearGroupBy

		#region ClearItemsHost

		/// <summary>
		/// Called to clean up the panel that has the row regions
		/// </summary>
		internal void ClearItemsHost()
		{
			if (_currentRecordListControl != null)
			{
				SetPanelSettings(_currentRecordListControl, null);
			}
		}
		#endregion //ClearItemsHost

        #region ClearSelectedCells

        internal bool ClearSelectedCells()
        {
            if (this.SelectedItems.Cells != null && this.SelectedItems.Cells.Count > 0)
            {
                SelectedItemHolder newSelection = new SelectedItemHolder(this);

                bool wasCancelled = !this.SelectNewSelection(typeof(Cell), newSelection);
                if (wasCancelled)
                    return false;

                this.SetPivotMember(ref _pivotRecord, null);
                this.SetPivotMember(ref _pivotCell, null);
            }
            return true;
        }

        #endregion //ClearSelectedCells

        #region ClearSelectedFields

        internal bool ClearSelectedFields()
        {
            if (this.SelectedItems.Fields != null && this.SelectedItems.Fields.Count > 0)
            {
                SelectedItemHolder newSelection = new SelectedItemHolder(this);

                bool wasCancelled = !this.SelectNewSelection(typeof(Field), newSelection);
                if (wasCancelled)
                    return false;

                this.SetPivotMember(ref _pivotField, null);
            }
            return true;
        }

        #endregion //ClearSelectedFields

        #region ClearSelectedRecords

        internal bool ClearSelectedRecords()
        {
            if (this.SelectedItems.Records != null && this.SelectedItems.Records.Count > 0)
            {
                SelectedItemHolder newSelection = new SelectedItemHolder(this);

                bool wasCancelled = !this.SelectNewSelection(typeof(Record), newSelection);
                if (wasCancelled)
                    return false;

                this.SetPivotMember(ref _pivotRecord, null);
            }
            return true;
        }

        #endregion //ClearSelectedRecords

        #region ClearStyleCache

		// Changed to internal as we invoke this method from OnResetGeneratedStyles.
		// I don't think this needs to be public and I don't remember why it was.
		//
        internal void ClearStyleCache()
        {
        }

        #endregion //ClearStyleCache

		#region DeleteRecords

		/// <summary>
		/// Deletes the specified records from the underlying data source.
		/// </summary>
		/// <param name="recordList">Collection of records to delete.</param>
		/// <param name="displayPromptMessage">Specifies whether to display a message to the user requesting confirmation for record deletions.</param>
		/// <param name="addToUndo">Indicates whether the Record or Records should be added to the Undo/Redo history.</param>
		/// <returns>True if one or more records are deleted.</returns>
		/// <remarks>
		/// <p class="body">
		/// This method is called when the <see cref="ExecuteCommand"/> method is called with the <see cref="Infragistics.Windows.DataPresenter.DataPresenterCommands.DeleteRecords"/> command.
		/// </p>
		/// </remarks>
		/// <seealso cref="DataPresenterBase.ExecuteCommand"/>
		internal bool DeleteRecords(System.Collections.Generic.IList<Record> recordList, bool displayPromptMessage, bool addToUndo)
		{
			#region AddCmdHistory
			//	Undo/Redo
			if (addToUndo && this.IsUndoEnabled)
			{
				DeleteRecordsAction action = new DeleteRecordsAction(this, recordList, displayPromptMessage);

				return this.History.PerformAction(action, null);
			}

			UndeleteRecordsAction undoAction;
			int deletionCount;

			// Call an internal DeleteRecords passing false for createUndoAction
			return this.DeleteRecords(recordList, displayPromptMessage, false, out undoAction, out deletionCount );
			#endregion //AddCmdHistory
		}

		// Added an internal overload that has out parameters for the undoAction
		// and deletion count so we don't have to keep track of the records to delete
		// ourselves
		internal bool DeleteRecords(System.Collections.Generic.IList<Record> recordList, bool displayPromptMessage, bool createUndoAction, out UndeleteRecordsAction undoAction, out int deletionCount )
		{
			undoAction = null;
			deletionCount = 0;
			
			if (recordList == null)
				return false;

			#region Perform Delete

			// Create a new collection so it can be modified
			List<DataRecord> records = new List<DataRecord>();

			// remove any header or special records
			foreach (Record record in recordList)
			{
				DataRecord dataRecord = record as DataRecord;

				if (dataRecord != null &&
					dataRecord.CanDelete)
					records.Add(dataRecord);
			}

			if (records.Count == 0)
				return false;

			DataRecord[] recordListAsArray = records.ToArray();

			// call our event
			RecordsDeletingEventArgs deletingArgs = new RecordsDeletingEventArgs(recordListAsArray, displayPromptMessage);
			this.RaiseRecordsDeleting(deletingArgs);

			if (deletingArgs.Cancel)
				return false;

			// ask the user for confirmation
			if (deletingArgs.DisplayPromptMessage)
			{
				string message;
				string title;

				if (deletingArgs.Records.Count > 1)
				{
					message = GetString("DeleteMultipleRecordsPrompt", new object[] { recordListAsArray.Length });
					title = GetString("DeleteRecordsMessageTitle");
				}
				else
				{
					message = GetString("DeleteSingleRecordPrompt");
					title = GetString("DeleteSingleRecordMessageTitle");
				}

				MessageBoxResult result = Utilities.ShowMessageBox(this, message, title, MessageBoxButton.YesNo, MessageBoxImage.Question);

				if (result != MessageBoxResult.Yes)
					return false;
			}

			UndeleteRecordsStrategy undeleteStrategy = deletingArgs.UndeleteStrategy;
			UndeleteRecordsStrategy.RecordInfo[] recordInfos = null;
			List<UndeleteRecordsStrategy.RecordInfo> deletedRecordInfos = null;

			// capture the information needed to restore the records
			if (undeleteStrategy != null && createUndoAction)
			{
				deletedRecordInfos = new List<UndeleteRecordsStrategy.RecordInfo>();
				int recordsWithChildren = 0;
				recordInfos = new UndeleteRecordsStrategy.RecordInfo[recordListAsArray.Length];

				for (int i = recordListAsArray.Length - 1; i >= 0; i--)
				{
					DataRecord dataRecord = recordListAsArray[i];
					recordInfos[i] = UndeleteRecordsStrategy.RecordInfo.Create(dataRecord);

					if (dataRecord.HasChildren)
						recordsWithChildren++;
				}

				if (recordsWithChildren > 0 && undeleteStrategy.RestoreDescendantActions)
				{
					DescendantRecordInfo descendantInfo = this.History.CreateUndeleteDescendantInfo(recordListAsArray);

					for (int i = 0; i < recordListAsArray.Length; i++)
					{
						UndeleteRecordsStrategy.RecordInfo recordInfo = recordInfos[i];

						if (recordInfo != null)
							recordInfo.AddChildren(recordListAsArray[i], descendantInfo);
					}
				}
			}

			RecordManager activeRecordManager = null;
			int activeSortIndex = -1;
			Record activeRecord = this.ActiveRecord;

			for (int i = recordListAsArray.Length - 1; i >= 0; i--)
			{
				DataRecord dataRecord = recordListAsArray[i];

				try
				{
					int sortIndex = -1;

					// remember where the active record was so it can be reselected
					if (dataRecord.IsActive || (activeRecord != null && dataRecord.IsAncestorOf(activeRecord)))
					{
						activeRecordManager = dataRecord.ParentCollection.ParentRecordManager;
						sortIndex = dataRecord.SortIndex;
					}

					bool wasAddRecord = dataRecord.IsAddRecord;
					object oldDataItem = dataRecord.DataItem;

					dataRecord.DeleteHelper();

					if (dataRecord.IsDeleted ||
						(wasAddRecord && (dataRecord.IsAddRecordTemplate || !GridUtilities.AreEqual(dataRecord.DataItem, oldDataItem))))
					{
						if (recordInfos != null && recordInfos[i] != null)
							deletedRecordInfos.Add(recordInfos[i]);

						deletionCount++;
					}

					if (sortIndex >= 0)
						activeSortIndex = sortIndex;
				}
				catch (Exception ex)
				{
					this.RaiseDataError(dataRecord, (Field)null, ex, DataErrorOperation.RecordDelete, GetString("DataErrorDeleteRecordUnableToDelete", new object[] { ex.Message }));
				}
			}

			if (deletedRecordInfos != null && deletedRecordInfos.Count > 0)
			{
				deletedRecordInfos.Reverse();
				undoAction = new UndeleteRecordsAction(this, deletedRecordInfos, undeleteStrategy);
			}

			this.SelectedItems.Records.InternalClear();

			if (activeRecordManager != null)
				activeRecordManager.ReselectRecordAtSortedIndex(activeSortIndex);

			this.RaiseRecordsDeleted(new RecordsDeletedEventArgs());

			return true;
			#endregion // Perform Delete
		}

		#endregion //DeleteRecords

        #endregion //Internal Methods

		#endregion //Methods
	}

    #endregion //DataPresenterBase Class

}
