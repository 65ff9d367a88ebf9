// Stand-in for the grid vendor's Infragistics.Windows.Licensing.UltraLicense (its assembly is not
// available): the licence a control keeps when UltraLicenseProvider grants one. The stand-in provider
// grants none, so nothing creates it here.
using System.ComponentModel;

namespace Infragistics.Windows.Licensing
{
	public class UltraLicense : License
	{
		private string _productName;
		private string _key;

		public UltraLicense(string productName, string key)
		{
			_productName = productName;
			_key = key;
		}

		public string ProductName
		{
			get { return _productName; }
		}

		public override string LicenseKey
		{
			get { return _key; }
		}

		public override void Dispose()
		{
		}
	}
}
