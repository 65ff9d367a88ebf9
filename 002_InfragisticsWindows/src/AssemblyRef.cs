// Define the assembly name and versioning information
internal class AssemblyRef
{
    // BaseResourceName
    public const string BaseResourceName = "Infragistics.Windows.strings";
    // AssemblyName member.
    internal const string AssemblyName                 = "GarmeNex.DataPresenter.v10.3";
    // AssemblyProduct member.
    internal const string AssemblyProduct              = "Infragistics NetAdvantage for WPF";
    // AssemblyDescriptionBase member.
    internal const string AssemblyDescriptionBase      = "Multi-Format Data Presentation Component for WPF";
    // AssemblyConfiguration member.
    internal const string Configuration                = "Release";
    // ProductTitleSuffix member
    internal const string ProductTitleSuffix           = "";
}
