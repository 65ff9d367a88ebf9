/*
 * Category attribute whose text is treated as a resource name and resolved through SR without
 * customizations; a missing resource gives an empty category.
 */
using System;
using System.ComponentModel;
using System.Globalization;

[AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
internal sealed class LocalizedCategoryAttribute : CategoryAttribute
{
	public LocalizedCategoryAttribute(string category)
		: base(category)
	{
	}

	protected override string GetLocalizedString(string value)
	{
		return SR.GetUncustomizedString((CultureInfo)null, value);
	}
}
