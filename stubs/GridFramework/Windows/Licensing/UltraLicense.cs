// Stand-in for the grid vendor's Infragistics.Windows.Licensing.UltraLicense (its assembly is not
// available): the licence a control keeps when UltraLicenseProvider grants one. The stand-in provider
// grants none, so nothing creates it here.
using System.ComponentModel;

namespace Infragistics.Windows.Licensing
{
	public class UltraLicense : License
	{
		public override string LicenseKey
		{
			get { return null; }
		}

		public override void Dispose()
		{
		}
	}
}
