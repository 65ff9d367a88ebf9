/*
 * Description attribute that, on the first read of Description, replaces its stored text with the
 * uncustomized resource of that name; the loaded flag makes later reads reuse that result.
 */
using System;
using System.ComponentModel;
using System.Globalization;

[AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
internal sealed class LocalizedDescriptionAttribute : DescriptionAttribute
{
	private bool loaded;

	public LocalizedDescriptionAttribute(string description)
		: base(description)
	{
	}

	public override string Description
	{
		get
		{
			if (!loaded)
			{
				loaded = true;
				DescriptionValue = SR.GetUncustomizedString((CultureInfo)null, base.Description);
			}

			return base.Description;
		}
	}
}
