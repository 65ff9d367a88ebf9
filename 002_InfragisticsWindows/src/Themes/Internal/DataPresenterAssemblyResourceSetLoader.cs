using Infragistics.Windows.Themes.Internal;


namespace Infragistics.Windows.Themes.Internal
{
    /// <summary>
    /// A class that handles registering the default themes for this assembly
    /// </summary>
    /// <remarks>
    /// <para class="body">
    /// This class is use to provide the default merged theme resources that will be applies to a 
    /// control so long as the user hasn't applied the 'generic.xaml' theme dictionary prior to the 
    /// control having been instantiated
    /// </para>
    /// <para class="body">
    /// If the user does explicitely not apply an xaml style to the control then the default theme
    /// dictionary will be applied in this order
    /// </para>
    /// <list type="number">
    ///     <item><see cref="DataPresenterGeneric"/></item>
    ///     <item><see cref="DataPresenterOnyx"/></item>
    ///     <item><see cref="DataPresenterAero"/></item>
    ///     <item><see cref="DataPresenterRoyale"/></item>
    ///     <item><see cref="DataPresenterRoyaleStrong"/></item>
    ///     <item><see cref="DataPresenterLunaNormal"/></item>
    ///     <item><see cref="DataPresenterLunaOlive"/></item>
    ///     <item><see cref="DataPresenterLunaSilver"/></item>
    ///     <item><see cref="DataPresenterOffice2k7Blue"/></item>
    ///     <item><see cref="DataPresenterOffice2k7Black"/></item>
    ///     <item><see cref="DataPresenterOffice2k7Silver"/></item>
    ///     <item><see cref="DataPresenterPrintBasic"/></item>
    ///     <item><see cref="DataPresenterOffice2010Blue"/></item>
    /// </list>
    /// <para class="note"><strong>Note:</strong><br/>
    /// The last regitered will be the one that gets applied
    /// </para>
    /// </remarks>
    public class DataPresenterAssemblyResourceSetLoader : AssemblyResourceSetLoader
    {
        /// <summary>
        /// Called when resources sets from this assembly should be registered.
        /// </summary>
        /// <param name="groupingName">
        /// The name of the resource set group for which to register the theme. The value will be <b> NULL </b> if the current licensing states that all resources should be allowed to be changed.
        /// </param>
        protected override void OnRegisterResourceSets(string groupingName)
        {
            if (null == groupingName || "DataPresenter" == groupingName)
            {
                AssemblyResourceSetLoader.RegisterResourceSet(DataPresenterResourceSet<DataPresenterGeneric.Locator>.Location);
                AssemblyResourceSetLoader.RegisterResourceSet(DataPresenterResourceSet<DataPresenterOnyx.Locator>.Location);
                AssemblyResourceSetLoader.RegisterResourceSet(DataPresenterResourceSet<DataPresenterAero.Locator>.Location);
                AssemblyResourceSetLoader.RegisterResourceSet(DataPresenterResourceSet<DataPresenterRoyale.Locator>.Location);
                AssemblyResourceSetLoader.RegisterResourceSet(DataPresenterResourceSet<DataPresenterRoyaleStrong.Locator>.Location);
                AssemblyResourceSetLoader.RegisterResourceSet(DataPresenterResourceSet<DataPresenterLunaNormal.Locator>.Location);
                AssemblyResourceSetLoader.RegisterResourceSet(DataPresenterResourceSet<DataPresenterLunaOlive.Locator>.Location);
                AssemblyResourceSetLoader.RegisterResourceSet(DataPresenterResourceSet<DataPresenterLunaSilver.Locator>.Location);
                AssemblyResourceSetLoader.RegisterResourceSet(DataPresenterResourceSet<DataPresenterOffice2k7Blue.Locator>.Location);
                AssemblyResourceSetLoader.RegisterResourceSet(DataPresenterResourceSet<DataPresenterOffice2k7Black.Locator>.Location);
                AssemblyResourceSetLoader.RegisterResourceSet(DataPresenterResourceSet<DataPresenterOffice2k7Silver.Locator>.Location);
                AssemblyResourceSetLoader.RegisterResourceSet(DataPresenterResourceSet<DataPresenterPrintBasic.Locator>.Location);
                AssemblyResourceSetLoader.RegisterResourceSet(DataPresenterResourceSet<DataPresenterOffice2010Blue.Locator>.Location);
            }
        }
    }
}
