using System;
using System.Globalization;
using Infragistics.Shared;
using Infragistics.Windows.Services;

namespace Infragistics.Windows.DataPresenter
{
#pragma warning disable 1591

    /// <summary>
    /// Provides access to the string resources used by this library.
    /// </summary>
    /// <seealso cref="ResourceCustomizer"/>
    public static class Resources
    {
        /// <summary>
        /// Returns the <see cref="ResourceCustomizer"/> associated with the calling assembly.
        /// </summary>
        public static ResourceCustomizer Customizer { get { return ResourceCustomizerLocator.Customizer; } }

        /// <summary>
        /// Returns a localized string resource in the regional language (current UI culture) based on its Id.
        /// </summary>
        /// <param name="name">Resource's Id.</param>
        public static string GetString(string name)
        {
            return SR.GetString(name);
        }

        /// <summary>
        /// Returns a localized string resource in the regional language (current UI culture) based on its Id. The resource string is formatted using String.Format().
        /// </summary>
        /// <param name="name">Resource's Id.</param>
        /// <param name="args">Arguments for String.Format() contained in the resource string. The number of them must be equal to the number of formatting tags found in the resource string.</param>
        public static string GetString(string name, params object[] args)
        {
            return SR.GetString(name, args);
        }
        
        /// <summary>
        /// Returns a <see cref="DynamicResourceString"/> localized string resource in the regional language (current UI culture) based on its Id. 
        /// </summary>
        /// <param name="name">Resource's Id.</param>
        public static DynamicResourceString GetDynamicResourceString(string name)
        {
            return SR.GetDynamicResourceString(name, null, null);
        }

        /// <summary>
        /// Returns a <see cref="DynamicResourceString"/> localized string resource in the regional language (current UI culture) based on its Id. The resource string is formatted using String.Format().
        /// </summary>
        /// <param name="name">Resource's Id.</param>
        /// <param name="args">Arguments for String.Format() contained in the resource string. The number of them must be equal to the number of formatting tags found in the resource string.</param>
        public static DynamicResourceString GetDynamicResourceString(string name, object[] args)
        {
            return SR.GetDynamicResourceString(name, args, null);
        }

        /// <summary>
        /// Returns a <see cref="DynamicResourceString"/> localized string resource in the regional language based on its Id. The resource string is formatted using String.Format().
        /// </summary>
        /// <param name="name">Resource's Id.</param>
        /// <param name="args">Arguments for String.Format() contained in the resource string. The number of them must be equal to the number of formatting tags found in the resource string.</param>
        /// <param name="culture">Culture passed to String.Format()</param>
        public static DynamicResourceString GetDynamicResourceString(string name, object[] args, CultureInfo culture)
        {
            return SR.GetDynamicResourceString(name, args, culture);
        }

        /// <summary>
        /// Gets a returns oject resource in the regional language based on its Id.
        /// </summary>
        public static object GetObject(string name)
        {
            return SR.GetObject(name);
        }


        /// <summary>
        /// Gets the 'Fix to far edge' prompt for the FixedAreaIndicator (see this FixedAreaIndicatorResources.FixToNearEdgePrompt).
        /// </summary>
        public static DynamicResourceString FieldFixToFarEdgePrompt
        {
            get { return Resources.GetDynamicResourceString("FixedFieldButton_FixToFarEdgePromptProperty"); }
        }

        /// <summary>
        /// Gets the 'Fix to near edge' prompt for the FixedAreaIndicator (see this FixedAreaIndicatorResources.FixToNearEdgePrompt).
        /// </summary>
        public static DynamicResourceString FieldFixToNearEdgePrompt
        {
            get { return Resources.GetDynamicResourceString("FixedFieldButton_FixToNearEdgePromptProperty"); }
        }

        /// <summary>
        /// Gets the 'Unfix' prompt for the FixedAreaIndicator (see this FixedAreaIndicatorResources.FixToNearEdgePrompt).
        /// </summary>
        public static DynamicResourceString FieldUnfixPrompt
        {
            get { return Resources.GetDynamicResourceString("FixedFieldButton_UnfixPromptProperty"); }
        }

        /// <summary>
        /// Gets the 'loading' indicator that appears in the filter drop-down during the time when the values are being retrieved asynchronously.
        /// </summary>
        public static DynamicResourceString FilterDropDownLoadingIndicator
        {
            get { return Resources.GetDynamicResourceString("FilterDropDownLoadingIndicator"); }
        }

        /// <summary>
        /// Gets the general prompt of the GroupByAreaRecordPresenter.
        /// </summary>
        public static DynamicResourceString GroupByAreaPrompt1
        {
            get { return Resources.GetDynamicResourceString("GroupByArea_Prompt1"); }
        }

        /// <summary>
        /// Gets the general prompt of the GroupByAreaRecordPresenter.
        /// </summary>
        public static DynamicResourceString GroupByAreaPrompt2
        {
            get { return Resources.GetDynamicResourceString("GroupByArea_Prompt2"); }
        }

        /// <summary>
        /// Gets the 'Fix to bottom' prompt for the FixedAreaIndicator (see this FixedAreaIndicatorResources.FixToTopPrompt).
        /// </summary>
        public static DynamicResourceString RecordFixToBottomPrompt
        {
            get { return Resources.GetDynamicResourceString("FixedRecordButton_FixToBottomPromptProperty"); }
        }

        /// <summary>
        /// Gets the 'Fix to top' prompt for the FixedAreaIndicator (see this FixedAreaIndicatorResources.FixToTopPrompt).
        /// </summary>
        public static DynamicResourceString RecordFixToTopPrompt
        {
            get { return Resources.GetDynamicResourceString("FixedRecordButton_FixToTopPromptProperty"); }
        }

        /// <summary>
        /// Gets the 'Unfix' prompt for the FixedAreaIndicator (see this FixedAreaIndicatorResources.FixToTopPrompt).
        /// </summary>
        public static DynamicResourceString RecordUnfixPrompt
        {
            get { return Resources.GetDynamicResourceString("FixedRecordButton_UnfixPromptProperty"); }
        }

        /// <summary>
        /// Gets the collapse button tooltip for <see cref="CardPresenter"/>s
        /// </summary>
        public static DynamicResourceString CollapseCardToolTip
        {
            get { return Resources.GetDynamicResourceString("CardHeaderPresenter_CollapseCardToolTip"); }
        }

        /// <summary>
        /// Gets the un-collapse button tooltip for <see cref="CardPresenter"/>s
        /// </summary>
        public static DynamicResourceString UnCollapseCardToolTip
        {
            get { return Resources.GetDynamicResourceString("CardHeaderPresenter_UnCollapseCardToolTip"); }
        }

        /// <summary>
        /// Gets the collapse empty cells button tooltip for <see cref="CardPresenter"/>s
        /// </summary>
        public static DynamicResourceString CollapseEmptyCellsToolTip
        {
            get { return Resources.GetDynamicResourceString("CardHeaderPresenter_CollapseEmptyCellsToolTip"); }
        }

        /// <summary>
        /// Gets the un-collapse empty cells button tooltip for <see cref="CardPresenter"/>s
        /// </summary>
        public static DynamicResourceString UnCollapseEmptyCellsToolTip
        {
            get { return Resources.GetDynamicResourceString("CardHeaderPresenter_UnCollapseEmptyCellsToolTip"); }
        }
    }
}
