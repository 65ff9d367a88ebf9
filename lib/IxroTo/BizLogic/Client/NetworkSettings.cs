using System;
using System.Net.NetworkInformation;
using System.Threading;
using Obtato.IxroTo.BizLogic.NetworkSettingDialog;

namespace Obtato.IxroTo.BizLogic.Client
{
    /// <summary>
    /// 通信に使うネットワーク設定と、ネットワークの接続状態です。
    /// </summary>
    public class NetworkSettings
    {
        private NetworkSettings(NetworkSettingRegistry registry)
        {
            TimeOutSec = registry.TimeOutSec;
        }

        /// <summary>タイムアウト秒数</summary>
        public int TimeOutSec { get; private set; }

        /// <summary>ネットワークに接続されているかどうか</summary>
        public bool IsNetworkAvailable
        {
            get { return NetworkInterface.GetIsNetworkAvailable(); }
        }

        /// <summary>最後に確認したオンライン状態(未確認なら null)</summary>
        public bool? IsOnline { get; private set; }

        /// <summary>ネットワーク設定を読み込みます。</summary>
        public static NetworkSettings Load()
        {
            var registry = new NetworkSettingRegistry();
            registry.NetworkConfigLoad();
            return new NetworkSettings(registry);
        }

        /// <summary>別スレッドでオンライン状態を確認し、結果をコールバックに渡します。</summary>
        public void AsyncOnlineCheck(Action<bool> callback)
        {
            ThreadPool.QueueUserWorkItem(state =>
            {
                bool online = IsNetworkAvailable;
                IsOnline = online;
                if (callback != null)
                    callback(online);
            });
        }
    }
}
