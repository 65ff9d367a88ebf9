/*
 * Dynamic resource string whose base text comes from SR's customizer-aware lookup for a culture,
 * unformatted; SR.GetDynamicResourceString creates and caches these.
 */
using System.Globalization;
using Infragistics.Shared;

internal sealed class InternalDynamicResourceString : DynamicResourceString
{
	internal InternalDynamicResourceString(ResourceCustomizer customizer, CultureInfo cultureInfo, string resourceName, object[] args)
		: base(customizer, cultureInfo, resourceName, args)
	{
	}

	protected override string GetStringFromResource(string resourceName, CultureInfo culture)
	{
		return SR.GetString(culture, resourceName, (object[])null);
	}
}
