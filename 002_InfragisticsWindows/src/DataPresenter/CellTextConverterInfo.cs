using System;
namespace Infragistics.Windows.DataPresenter
{
	using System.Windows.Data;
	using Infragistics.Windows.Editors;
	using System.Globalization;

	internal class CellTextConverterInfo
	{
		private Field _field;
		private ValueEditor _editor;
		private IValueConverter _converter;
		private CultureInfo _culture;
		private Infragistics.Windows.Internal.PropertyValueTracker _cachedMaskedEditorSectionsTracker;

		private Type _editAsType;
		private bool? _cachedIsTimePortionVisible;
		private bool? _cachedIsSecondsPortionVisible;

		private int _verifiedTemplateCacheVersion;

		#region Constructors

		private CellTextConverterInfo(Field field)
		{
			_field = field;

			ValueEditor editor = null;

			FieldLayout fl = field.Owner;
			var templateCache = fl.TemplateDataRecordCache;

			// First, attempt to retrieve an instance from the record cache
			CellValuePresenter cvp = templateCache.GetCellValuePresenter(field, true);
			if (null != cvp)
				editor = cvp.Editor;

			// If the editor isn't cached, create one
			if (null == editor)
			{
                editor = new XamTextEditor();
				editor.ValueType = _field.EditAsTypeResolved;
			}

			// Make sure we have a converter to translate the value
			IValueConverter converter = null;

            if (editor is TextEditorBase)
                converter = (editor as TextEditorBase).ValueToDisplayTextConverterResolved;
            else
                converter = editor.ValueToTextConverterResolved;

			_editor = editor;
			_converter = converter;
			_culture = field.ConverterCultureResolved;
			_editAsType = field.EditAsTypeResolved;
            _verifiedTemplateCacheVersion = templateCache.CacheVersion;
        }
		#endregion //Constructors	
    
		#region Methods

		#region Public

		/// <summary>
		/// Converts the specified value of the field to text.
		/// </summary>
		/// <param name="value">The value</param>
		/// <param name="field">The field</param>
		/// <returns>The text value</returns>
		public static string ConvertCellValue(object value, Field field)
		{
			CellTextConverterInfo info = GetCachedConverter(field);

			return info.ConvertCellValue(value);
		}

		/// <summary>
		/// Converts the value in the specified field to text.
		/// </summary>
		/// <param name="record">The record containing the source data value</param>
		/// <param name="field">The field</param>
		/// <returns>The text value</returns>
		public static string ConvertCellValue(DataRecord record, Field field)
		{
			CellTextConverterInfo info = GetCachedConverter(field);

			return info.ConvertCellValue(record);
		}

		/// <summary>
		/// Converts the value in the specified field to text.
		/// </summary>
		/// <param name="record">The record containing the source data value</param>
		/// <returns>The text value</returns>
		public string ConvertCellValue(DataRecord record)
		{
			return this.ConvertCellValue(record.GetCellValue(_field, CellValueType.EditAsType));
		}

		/// <summary>
		/// Converts the value in the specfied field to text.
		/// </summary>
		/// <param name="cellValue">The source data value for the specified field.</param>
		/// <returns>The text value for the specified data.</returns>
		public string ConvertCellValue(object cellValue)
		{
			Exception error;
			return this.ConvertCellValue(cellValue, out error);
		}

		/// <summary>
		/// Converts the value in the specified field to text.
		/// </summary>
		/// <param name="cellValue">The source data value to convert</param>
		/// <param name="error">Holds an exception that occurred while converting the value. Will be set to null if there was no error.</param>
		/// <returns>The text output after conversion.</returns>
		/// <remarks>
		/// <para class="body">
		/// The <i>error</i> parameter will be set if an exception occurs and it will
		/// hold the exception instance. This will allow the caller to determine if
		/// the result was a true empty string or the result of an error.
		/// </para>
		/// </remarks>
		public string ConvertCellValue(object cellValue, out Exception error)
		{
			string result = null;

			ValueEditor editor = _editor;
			TextEditorBase te = editor as TextEditorBase;

            if (null != te)
                te.ConvertValueToDisplayText(cellValue, out result, out error);
            else
                editor.ConvertValueToText(cellValue, out result, out error);

            if (result == null)
				result = string.Empty;

			return result;
		}

		internal object ConvertDisplayText(string displayText, out Exception error)
		{
			object result;

			ValueEditor editor = _editor;
			TextEditorBase te = editor as TextEditorBase;

            if (null != te)
                te.ConvertDisplayTextToValue(displayText, out result, out error);
            else
                editor.ConvertTextToValue(displayText, out result, out error);

            return result;
		}


		#endregion //Public

		#region Private

		internal static CellTextConverterInfo GetCachedConverter(Field field)
		{
			CellTextConverterInfo info = field._cachedCellTextConverterInfo;

			FieldLayout owner = field.Owner;
			if (info == null || owner != null && info._verifiedTemplateCacheVersion != owner.TemplateDataRecordCache.CacheVersion)
            {
                field._cachedCellTextConverterInfo = info = new CellTextConverterInfo(field);
            }


            return info;
		}
		
		internal DateTime GetVisiblePortion(DateTime date)
		{
			if (!this.IsTimePortionVisible)
				return date.Date;

			if (!this._cachedIsSecondsPortionVisible.Value)
				return new DateTime(date.Year, date.Month, date.Day, date.Hour, date.Minute, 0);

			return new DateTime(date.Year, date.Month, date.Day, date.Hour, date.Minute, date.Second);
		}

		internal bool ValidateValue(object newValue, out Exception error)
		{
			return _editor.ValidateValue(newValue, out error);
		}
		#endregion //Private

		#endregion //Methods	
			
		#region Properties

		#region Public Readonly

		internal bool CompareByText
		{
			get
			{
				XamComboEditor combo = _editor as XamComboEditor;
				return combo != null && null != combo.ItemsProvider;
			}
		}

		private void OnMaskedEditorSectionsChanged()
		{
			this._cachedIsTimePortionVisible = null;
		}

		internal bool IsTimePortionVisible
		{
			get
			{
				if (!this._cachedIsTimePortionVisible.HasValue)
				{
					this._cachedIsTimePortionVisible = true;
					this._cachedIsSecondsPortionVisible = true;

					// if the editor being displayed in a cell supports the concept of sections, i.e. the XamMaskedEditor,
					// then check whether it supports any time or date sections
					XamMaskedEditor masked = _editor as XamMaskedEditor;
					if (null != masked)
					{
						if (_cachedMaskedEditorSectionsTracker == null)
							_cachedMaskedEditorSectionsTracker = new Infragistics.Windows.Internal.PropertyValueTracker(masked, "Sections.Count", OnMaskedEditorSectionsChanged);

						SectionsCollection sections = masked.Sections;
						bool hasHourSections = null != sections && GridUtilities.GetCount(GridUtilities.Filter(sections, new GridUtilities.MeetsCriteria_Type(typeof(HourSection), true))) > 0;
						this._cachedIsTimePortionVisible = hasHourSections;

						this._cachedIsSecondsPortionVisible = null != sections && GridUtilities.GetCount(GridUtilities.Filter(sections, new GridUtilities.MeetsCriteria_Type(typeof(SecondSection), true))) > 0;
					}
				}

				return this._cachedIsTimePortionVisible.Value;
			}
		}

		internal bool ShouldExportText
		{
			get
			{
				return CompareByText;
			}
		}

		internal Field Field
		{
			get { return _field; }
		}

		internal bool SortByText
		{
			get
			{
				XamComboEditor combo = _editor as XamComboEditor;
				return combo != null && null != combo.ItemsProvider;
			}
		}

		#endregion //Public Readonly
		#endregion //Properties		
	}
}
