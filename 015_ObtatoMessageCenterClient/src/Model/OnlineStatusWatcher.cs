/*
 * One shared watcher holds whether the network is available and raises IsOnlineChanged when the
 * system reports a change.
 */
namespace Obtato.MessageCenter.Client.Model
{
    using System;
    using System.Net.NetworkInformation;

    /// <summary>
    /// ネットワークの接続状態の監視
    /// </summary>
    internal class OnlineStatusWatcher
    {
        private static readonly OnlineStatusWatcher instance = new OnlineStatusWatcher();

        private OnlineStatusWatcher()
        {
            // Starts from the current availability and then follows the system's availability
            // events; no code here removes that handler.
            this.IsOnline = NetworkInterface.GetIsNetworkAvailable();
            NetworkChange.NetworkAvailabilityChanged += (sender, e) => this.SetOnline(e.IsAvailable);
        }

        public static OnlineStatusWatcher Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// ネットワークを利用できるかどうか
        /// </summary>
        public bool IsOnline { get; private set; }

        /// <summary>
        /// 接続状態が変わったとき
        /// </summary>
        public event EventHandler<IsOnlineChangedEventArgs> IsOnlineChanged;

        private void SetOnline(bool isOnline)
        {
            // A repeated report of the same state raises no event, so subscribers see only real
            // changes.
            if (this.IsOnline == isOnline)
            {
                return;
            }

            this.IsOnline = isOnline;
            // Copying the handler before the null check keeps a subscriber who leaves between the
            // check and the call from causing a null call.
            var handler = this.IsOnlineChanged;
            if (handler != null)
            {
                handler(this, new IsOnlineChangedEventArgs(isOnline));
            }
        }
    }
}
