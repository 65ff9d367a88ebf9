namespace Obtato.CommonApp.CCProxy.ModuleLoader.Util
{
    public interface IModulePathManager
    {
    }
}
