/*
 * Reads two saved network options from NetworkSettingRegistry into a snapshot and adds live
 * connection checks against the operating system. Load fills the snapshot once, while
 * IsNetworkAvailable and AsyncOnlineCheck ask the network adapters again on every call.
 */
using System;
using System.Net.NetworkInformation;
using System.Threading;
using Obtato.IxroTo.BizLogic.NetworkSettingDialog;

namespace Obtato.IxroTo.BizLogic.Client
{
    /// <summary>
    /// 各種設定画面(YmSettingUI)で保存されたネットワーク設定のうち、オンライン処理の可否と自動インストール、
    /// およびネットワークの接続状態です。
    /// </summary>
    public class NetworkSettings
    {
        /// <summary>オンラインで処理してよいかどうか(保存されていなければ、設定画面の既定と同じく true)</summary>
        public bool? IsOnline { get; private set; }

        /// <summary>アップデートを自動でインストールするかどうか</summary>
        public bool IsAutoInstallUpdater { get; private set; }

        /// <summary>ネットワークに接続されているかどうか</summary>
        public bool IsNetworkAvailable
        {
            // Evaluated on each read, never cached.
            get { return NetworkInterface.GetIsNetworkAvailable(); }
        }

        /// <summary>NetworkSettingRegistry が保存した設定を読み込みます。</summary>
        public static NetworkSettings Load()
        {
            var registry = new NetworkSettingRegistry();
            // Without this call the registry object holds only its constructor defaults, where
            // both values are true.
            registry.NetworkConfigLoad();
            // IsOnline is nullable, but Load always sets it to a value.
            return new NetworkSettings
            {
                IsOnline = registry.IsOnlineModuleExec,
                IsAutoInstallUpdater = registry.IsUpdateAutoMode,
            };
        }

        /// <summary>別スレッドでネットワークの接続を確認し、結果をコールバックに渡します。</summary>
        public void AsyncOnlineCheck(Action<bool> callback)
        {
            // The callback runs on a thread-pool thread, so UI code must switch back to its own
            // thread; an exception it throws is not caught here.
            ThreadPool.QueueUserWorkItem(state => callback(IsNetworkAvailable));
        }
    }
}
