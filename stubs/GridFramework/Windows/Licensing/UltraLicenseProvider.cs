// Stand-in for the grid vendor's licence provider Infragistics.Windows.Licensing.UltraLicenseProvider
// (its assembly and its key check are not available). The vendor's key format can't be checked here,
// so no key is taken as valid: every request is refused, with a LicenseException when the caller
// allows exceptions (LicenseManager.Validate does) and with null otherwise.
using System;
using System.ComponentModel;

namespace Infragistics.Windows.Licensing
{
	public class UltraLicenseProvider : LicenseProvider
	{
		public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
		{
			UltraLicenseAttribute attribute = (UltraLicenseAttribute)Attribute.GetCustomAttribute(type, typeof(UltraLicenseAttribute));
			string productName = attribute != null ? attribute.ProductName : type.Name;

			if (allowExceptions)
				throw new LicenseException(type, instance, "No valid licence for " + productName + " was found.");

			return null;
		}
	}
}
