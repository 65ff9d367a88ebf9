namespace Obtato.CommonApp.CCProxy.ModuleLoader.Util
{
    /// <summary>
    /// 共通モジュールのフォルダ
    /// </summary>
    public interface IModulePathManager
    {
        /// <summary>
        /// 共通モジュール（YmStartupProxy.dll など）のフォルダ
        /// </summary>
        string YDFolder { get; }
    }
}
