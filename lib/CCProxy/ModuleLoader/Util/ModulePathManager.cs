namespace Obtato.CommonApp.CCProxy.ModuleLoader.Util
{
    public class ModulePathManager : IModulePathManager
    {
    }
}
