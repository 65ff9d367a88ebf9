/*
 * Holds one installed module's identifier, version, category, name and startup folder as plain
 * settable properties. Instances are created only inside the class, because the constructor is
 * private. The one-argument LoadFromRegistry fixes the registry key and passes the caller's
 * predicate to the overload that takes a key path.
 */
using System;
using System.Windows.Forms;

namespace Obtato.YmActivateProxy
{
    /// <summary>
    /// レジストリから情報を取得して作られる、インストール情報クラスです。
    /// </summary>
    partial class InstalledModule
    {
        long _moduleID;

        public long ModuleID
        {
            get { return _moduleID; }
            set { _moduleID = value; }
        }

        string _version;

        public string Version
        {
            get { return _version; }
            set { _version = value; }
        }

        string _category;

        public string Category
        {
            get { return _category; }
            set { _category = value; }
        }

        string _name;

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// The proxy managers join this folder with a file name. A null value makes them throw
        /// NotInstalledStartupException.
        /// </summary>
        string _startupPath;

        public string StartupPath
        {
            get { return _startupPath; }
            set { _startupPath = value; }
        }

        public static InstalledModule[] LoadFromRegistry(Predicate<InstalledModule> condition)
        {
            return LoadFromRegistry(@"Software\Obtato\Modules", condition);
        }

        private InstalledModule()
        {
        }
    }
}
