/*
 * Exposes offline state to bindings from the shared OnlineStatusWatcher singleton. IsOffline is
 * the negation of its IsOnline. On each IsOnlineChanged event, a change back to online first
 * starts a manual refresh check, and then PropertyChanged is raised for IsOffline.
 */
using System.ComponentModel;
using Obtato.MessageCenter.Client.Center;
using Obtato.MessageCenter.Client.Model;

namespace Obtato.MessageCenter.Client.ViewModel
{
    /// <summary>
    /// オフライン情報を表す ViewModel
    /// </summary>
    class OnlineStatusViewModel : INotifyPropertyChanged
    {
        private InformationWindowViewModel MainViewModel;

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="mainViewModel">メインのViewModel</param>
        public OnlineStatusViewModel(InformationWindowViewModel mainViewModel)
        {
            this.MainViewModel = mainViewModel;
            // The handler is attached to a process-wide singleton, so this view model receives
            // every online change from construction on.
            OnlineStatusWatcher.Instance.IsOnlineChanged += new System.EventHandler<IsOnlineChangedEventArgs>(OnlineStatusWatcher_IsOnlineChanged);
        }

        /// <summary>
        /// オフラインかどうか
        /// </summary>
        public bool IsOffline
        {
            get
            {
                return !OnlineStatusWatcher.Instance.IsOnline;
            }
        }

        /// <summary>
        /// プロパティ変更時発火イベント
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// プロパティ変更時発火
        /// </summary>
        /// <param name="propertyName"></param>
        private void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// オンライン状態変更ハンドラ
        /// </summary>
        void OnlineStatusWatcher_IsOnlineChanged(object sender, IsOnlineChangedEventArgs e)
        {
            // オンラインになったら更新を確認して行う
            if (!this.IsOffline)
            {
                // Runs before the notification so the refresh starts as soon as the connection
                // returns; a change to offline only updates IsOffline.
                this.MainViewModel.Refresher.AsyncRefreshDetect(RefreshMode.Manual);
            }

            this.OnPropertyChanged("IsOffline");
        }
        
    }
}
