/*
 * Returns the shared module folder from HKLM on each access. Falls back to this application's base
 * directory when the value is missing or is not a string.
 */
namespace Obtato.CommonApp.CCProxy.ModuleLoader.Util
{
    using System;
    using Obtato.CommonApp.CCProxy.Communication.Util;

    /// <summary>
    /// 共通モジュールのフォルダ（HKLM\SOFTWARE\Obtato\CommonApp の YDFolder。ない場合はこのプログラムのフォルダ）
    /// </summary>
    public class ModulePathManager : IModulePathManager
    {
        private readonly IRegistryManager registry = new RegistryManager();

        public string YDFolder
        {
            get { return this.registry.GetFromHKLM(@"SOFTWARE\Obtato\CommonApp", "YDFolder", AppDomain.CurrentDomain.BaseDirectory); }
        }
    }
}
