/*
 * Resolves named strings and objects from resources embedded in this assembly, asking a run-time
 * customizer first for strings unless the uncustomized path is used. One lazily built SR instance
 * holds a ResourceManager per semicolon-separated base name and returns the first non-null hit.
 * String lookups go through GetStringHelper, which can format the result with caller arguments,
 * while GetDynamicResourceString hands out cached InternalDynamicResourceString objects.
 */
using System.Globalization;
using System.Resources;
using System.Collections.Generic;
using System;
using Infragistics.Shared;

internal sealed class SR
{
	/// <summary>
	/// ThreadStatic gives each thread its own dictionary, starting null, so entries cached on one
	/// thread are never seen on another.
	/// </summary>
	[ThreadStatic]
	private static Dictionary<DynamicResourceString.ID, DynamicResourceString> _dynamicResourceStrings = null;

	private static SR loader;
	/// <summary>
	/// Searched in array order, so an earlier manager wins when two hold the same name.
	/// </summary>
	private System.Resources.ResourceManager[] resources;

	private SR()
	{
		string resourceFiles = "Infragistics.Windows.strings";

		// We need one manager for each resource file and then we can search 
		// through them for the desired string.
		//
		string[] splitResourceFiles = resourceFiles.Split(new char[]{';'});

		// set the count to the number of non-empty segments in case the delimited string 
		// has an extra ; at the end
		//
		int count = 0;

		foreach (string file in splitResourceFiles)
		{
			if (file != null && file.Length > 0)
				count++;
		}

		// Sized from the non-empty count, so no slot stays null; "a;b;" splits into three
		// segments, two non-empty, giving two managers.
		resources = new System.Resources.ResourceManager[count];

		System.Reflection.Assembly asm = GetType().Assembly;
		{
			int i = 0;
			foreach (string file in splitResourceFiles)
			{
				if (file != null && file.Length > 0)
					resources[i++] = new System.Resources.ResourceManager(file, asm);
			}
		}
	}

	/// <summary>
	/// Returns the same object for a repeated culture, name and argument key on the current thread,
	/// building and caching one on first request; matching depends on the ID's equality.
	/// </summary>
	public static DynamicResourceString GetDynamicResourceString(string name, object[] args, CultureInfo culture)
	{
		lock (typeof(SR))
		{
			DynamicResourceString.ID id = new DynamicResourceString.ID(culture, name, args);
			DynamicResourceString dynamicString = null;

			if (_dynamicResourceStrings == null)
				_dynamicResourceStrings = new Dictionary<DynamicResourceString.ID, DynamicResourceString>();
			else
				_dynamicResourceStrings.TryGetValue(id, out dynamicString);

			if (dynamicString == null)
			{
				// The current customizer is passed in only here; later requests with the same key
				// get this cached object back.
				dynamicString = new InternalDynamicResourceString(
					ResourceCustomizerLocator.Customizer,
					culture,
					name,
					args);

				_dynamicResourceStrings.Add(id, dynamicString);
			}

			return dynamicString;
		}
	}

	/// <summary>
	/// The outer check skips the lock once the loader exists; the inner check stops two threads
	/// that both saw null from each constructing one.
	/// </summary>
	private static SR GetLoader()
	{
		if (loader == null)
		{
			lock (typeof(SR))
			{
				if (loader == null)
					loader = new SR();
			}
		}

		return loader;
	}

	public static string GetString(string name)
	{
		return GetString((CultureInfo)null, name);
	}
	public static string GetString(string name, params object[] args)
	{
		return GetString((CultureInfo)null, name, args);
	}
	public static string GetString(CultureInfo culture, string name)
	{
		return GetString(culture, name, (object[])null);
	}
	public static string GetString(CultureInfo culture, string name, params object[] args)
	{
		return GetStringHelper(true, culture, name, args);
	}

	/// <summary>
	/// Never returns null: the customized string if allowed and non-null, else the first resource
	/// hit, else the empty string; for example "Row {0}" with args {5} becomes "Row 5".
	/// </summary>
	private static string GetStringHelper(bool allowCustomizedStrings, CultureInfo culture, string name, params object[] args)
	{
		string s = null;

		if (allowCustomizedStrings)
		{
			// First try to get user defined version of this string
			s = ResourceCustomizerLocator.Customizer.GetCustomizedString(name);
		}

		if (s == null)
		{
			SR loader = GetLoader();
			if (loader == null) return String.Empty;
			s = loader.GetString(name, culture);
			if (s == null) s = String.Empty;
		}

		// A string of two characters or fewer cannot hold a placeholder like "{0}", so it is
		// returned unformatted.
		if (args != null && args.Length > 0)
		{
			// try to format string, but don't worry about exceptions as we will use the unformatted (hence rudimentary) string
			if (s.Length > 2)
			{
				try
				{
					// A null provider makes string.Format use the current culture, not the culture
					// argument.
					s = string.Format(null, s, args);
				}
				catch
				{ }
			}
		}

		return s;
	}

	/// <summary>
	/// Null here means no manager has the name; GetStringHelper turns that into the empty string.
	/// </summary>
	private string GetString(string name, CultureInfo culture)
	{
		foreach (System.Resources.ResourceManager resource in this.resources)
		{
			string s = resource.GetString(name, culture);
			if (s != null)
				return s;
		}
		return null;
	}

	/// <summary>
	/// This bypasses the ResourceCustomizier and any other caller that uses the private 
	/// <see cref="GetStringHelper"/>. This is used when we need the string w/o any customizations.
	/// For example, categories and descriptions in editors may need to interact with the resourcecustomizer
	/// to get the customized object in which case we would need the uncustomized string for the category/description 
	/// data.
	/// </summary>
	public static string GetUncustomizedString(string name)
	{
		return GetUncustomizedString((CultureInfo)null, name);
	}

	/// <summary>
	/// This bypasses the ResourceCustomizier and any other caller that uses the private 
	/// <see cref="GetStringHelper"/>. This is used when we need the string w/o any customizations.
	/// For example, categories and descriptions in editors may need to interact with the resourcecustomizer
	/// to get the customized object in which case we would need the uncustomized string for the category/description 
	/// data.
	/// </summary>
	public static string GetUncustomizedString(string name, params object[] args)
	{
		return GetUncustomizedString((CultureInfo)null, name, args);
	}

	/// <summary>
	/// This bypasses the ResourceCustomizier and any other caller that uses the private 
	/// <see cref="GetStringHelper"/>. This is used when we need the string w/o any customizations.
	/// For example, categories and descriptions in editors may need to interact with the resourcecustomizer
	/// to get the customized object in which case we would need the uncustomized string for the category/description 
	/// data.
	/// </summary>
	public static string GetUncustomizedString(CultureInfo culture, string name)
	{
		return GetUncustomizedString(culture, name, (object[])null);
	}

	/// <summary>
	/// This bypasses the ResourceCustomizier and any other caller that uses the private 
	/// <see cref="GetStringHelper"/>. This is used when we need the string w/o any customizations.
	/// For example, categories and descriptions in editors may need to interact with the resourcecustomizer
	/// to get the customized object in which case we would need the uncustomized string for the category/description 
	/// data.
	/// </summary>
	public static string GetUncustomizedString(CultureInfo culture, string name, params object[] args)
	{
		return GetStringHelper(false, culture, name, args);
	}

	public static object GetObject(string name)
	{
		return GetObject((CultureInfo)null, name);
	}
	public static object GetObject(CultureInfo culture, string name)
	{
		SR loader = GetLoader();
		if (loader == null)
			return null;
		return loader.GetObject(name, culture);
	}
	/// <summary>
	/// Same ordered search as for strings, but returns the raw object, or null when absent; no
	/// customizer or formatting applies.
	/// </summary>
	private object GetObject(string name, CultureInfo culture)
	{
		foreach (System.Resources.ResourceManager resource in this.resources)
		{
			object o = resource.GetObject(name, culture);
			if (o != null)
				return o;
		}
		return null;
	}
}
