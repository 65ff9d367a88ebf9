/*
 * Exposes the shared CenterData busy flag to bindings for the loading icon. IsBusy reads straight
 * through to CenterData and keeps no copy. Each IsBusyChanged event is turned into a
 * PropertyChanged for IsBusy so bound views re-read it.
 */
using System.ComponentModel;
using Obtato.MessageCenter.Client.Center;

namespace Obtato.MessageCenter.Client.ViewModel
{
    /// <summary>
    /// ロード中アイコンを表す ViewModel
    /// </summary>
    class BusyIndicatorViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="centerData">センターデータ</param>
        public BusyIndicatorViewModel(CenterData centerData)
        {
            this.CenterData = centerData;
            // Subscribing here means the view model follows CenterData from construction on;
            // centerData must not be null or this line throws.
            this.CenterData.IsBusyChanged += new System.EventHandler<IsBusyChangedEventArgs>(CenterData_IsBusyChanged);
        }

        /// <summary>
        /// センターデータ
        /// </summary>
        public CenterData CenterData { get; private set; }

        /// <summary>
        /// ロード中アイコンをビジー状態にするかどうか
        /// </summary>
        public bool IsBusy
        {
            get
            {
                return CenterData.IsBusy; 
            }
        }

        /// <summary>
        /// プロパティ変更時発火イベント
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// センターデータのビジー状態変更ハンドラ
        /// </summary>
        private void CenterData_IsBusyChanged(object sender, IsBusyChangedEventArgs e)
        {
            this.OnPropertyChanged("IsBusy");
        }

        /// <summary>
        /// プロパティ変更時発火
        /// </summary>
        /// <param name="propertyName"></param>
        private void OnPropertyChanged(string propertyName)
        {
            // The null check avoids an exception when nothing has subscribed yet.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
