// Stand-in for the grid vendor's Infragistics.Windows.Licensing.UltraLicenseAttribute (its assembly is
// not available): names the product whose licence a control asks UltraLicenseProvider for.
using System;

namespace Infragistics.Windows.Licensing
{
	[AttributeUsage(AttributeTargets.Class, Inherited = false)]
	public class UltraLicenseAttribute : Attribute
	{
		private string _productName;

		public UltraLicenseAttribute(string productName)
		{
			_productName = productName;
		}

		public string ProductName
		{
			get { return _productName; }
		}
	}
}
