namespace Obtato.CommonApp.CCProxy.Communication.Util
{
    using System.Collections.Generic;

    /// <summary>
    /// レジストリの読み込み
    /// </summary>
    public interface IRegistryManager
    {
        /// <summary>
        /// HKCU と HKLM のキーの下の値をすべて読み込みます（同じ名前は HKCU を優先）。
        /// </summary>
        IDictionary<string, T> GetList<T>(string key, string name);

        /// <summary>
        /// HKLM の値を読み込みます。ない場合は既定値。
        /// </summary>
        T GetFromHKLM<T>(string key, string name, T defaultValue);
    }
}
