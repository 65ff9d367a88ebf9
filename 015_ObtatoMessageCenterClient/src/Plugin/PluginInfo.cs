/*
 * Finds plugin classes and creates plugin instances. FindPlugins reads a registry list whose
 * values are assembly file paths, keeps those that exist, loads each into the current domain and
 * records a PluginInfo for every public, non-abstract class implementing IPlugin. It logs a
 * warning when nothing is configured or present, an error when any assembly fails, and an info
 * code for whether anything was found. A PluginInfo later loads its assembly again and creates its
 * class through CreateInstance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Obtato.CommonApp.CCProxy.Communication.Util;
using Obtato.MessageCenter.Client.Log;
using Obtato.MessageCenter.Client.Properties;
using Obtato.MessageCenter.Plugin;

namespace Obtato.MessageCenter.Client.Plugin
{
    public class PluginInfo
    {
        #region 変数・定数

        private String _location;
        private String _className;

        /// <summary>
        /// Shared by all instances and created with the type.
        /// </summary>
        private static IRegistryManager registry = new RegistryManager();

        #endregion

        #region 実装

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="path"></param>
        /// <param name="cls"></param>
        private PluginInfo(String path, String cls)
        {
            this.Location = path;
            this.ClassName = cls;
        }

        #endregion

        #region プロパティ

        public String Location
        {
            get { return this._location; }
            set { this._location = value; }
        }

        public String ClassName
        {
            get { return this._className; }
            set { this._className = value; }
        }

        #endregion

        #region レジストリ
        private static IDictionary<string, string> PluginFolder
        {
            get
            {
                // Read on every access; only the values, which are file paths, are used below.
                return registry.GetList<string>
                    (Obtato.MessageCenter.Client.Properties.Resources.RegistryKey_MyPotalKey, Obtato.MessageCenter.Client.Properties.Resources.Registry_Plugin);
            }
        }

        #endregion

        #region 探索メソッド

        public static PluginInfo[] FindPlugins()
        {
            var plugins = new ArrayList();

            // プラグインのインターフェイスの名前
            string plfacename = typeof(IPlugin).FullName;
            // プラグインフォルダの一覧
            var pluginDirs = PluginFolder;

            // No configured entries: warn and return an empty array.
            if (pluginDirs.Count == 0)
            {
                Logger.Instance.Warn(new MaintenanceCode(61810, 1000), Obtato.MessageCenter.Client.Properties.Resources.L61810_1000, null);
                return (PluginInfo[])plugins.ToArray(typeof(PluginInfo));
            }

            int exists = 0;
            var pluginFileExists = new List<string>();
            foreach (var pluginFileName in pluginDirs.Values)
            {
                if (System.IO.File.Exists(pluginFileName))
                {
                    exists++;
                    pluginFileExists.Add(pluginFileName);
                }
            }

            // Entries exist but none of the files does: the same warning and an empty result.
            if (exists == 0)
            {
                Logger.Instance.Warn(new MaintenanceCode(61810, 1000), Obtato.MessageCenter.Client.Properties.Resources.L61810_1000, null);
                return (PluginInfo[])plugins.ToArray(typeof(PluginInfo));
            }

            foreach (string item in pluginFileExists)
            {
                // インスタンス化
                try
                {
                    // Loaded into the current domain, where the assembly stays for the life of
                    // that domain.
                    Assembly asm = Assembly.LoadFrom(item);
                    // IPluginインターフェイスを実装したクラスを探す
                    foreach (Type typ in asm.GetTypes())
                    {
                        // アセンブリ中に定義されているクラスを調べる
                        if (typ.IsClass && typ.IsPublic && !typ.IsAbstract)
                        {
                            // Matched by full interface name, so one assembly can contribute
                            // several classes.
                            if (typ.GetInterface(plfacename) != null)
                            {
                                plugins.Add(new PluginInfo(item, typ.FullName));
                            }
                        }
                    }

                }
                catch
                {
                    // One failing assembly discards the plugins found in earlier ones and returns
                    // an empty array.
                    Logger.Instance.Error(new MaintenanceCode(61810, 2000), Obtato.MessageCenter.Client.Properties.Resources.L61810_2000, null);
                    plugins.Clear();

                    return (PluginInfo[])plugins.ToArray(typeof(PluginInfo));
                }
                
            }
            // Info code 0 when at least one plugin was found, code 1 when none.
            if (((PluginInfo[])plugins.ToArray(typeof(PluginInfo))).Count() >= 1)
            {
                Logger.Instance.Info(new MaintenanceCode(61810, 0), Obtato.MessageCenter.Client.Properties.Resources.L61810_0, null);
            }
            else
            {
                Logger.Instance.Info(new MaintenanceCode(61810, 1), Obtato.MessageCenter.Client.Properties.Resources.L61810_1, null);
            }

            return (PluginInfo[])plugins.ToArray(typeof(PluginInfo));
        }

        #endregion

        #region Create

        public IPlugin CreateInstance()
        {
            try
            {
                Assembly asm = Assembly.LoadFrom(this.Location);
                // Assembly.CreateInstance returns null for a class name it cannot find. Any
                // exception, such as a failing constructor or a class that is not an IPlugin, also
                // gives null, so callers must check.
                return (IPlugin)asm.CreateInstance(this.ClassName);
            }
            catch
            {
                return null;
            }

        }
        #endregion
    }
}
