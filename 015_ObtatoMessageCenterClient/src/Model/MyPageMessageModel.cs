/*
 * Holds the portal messages fetched by GetUinfoMyPortalBiz, together with the outcome of the last
 * fetch, for binding. Refresh empties the list, asks the server when online, and fills the list
 * only when the reply succeeds in full. On other replies it records LastStatusCode and returns. On
 * an exception it logs and sets HasError and LastException. Clear resets all of that state, and
 * every assignment to Messages raises PropertyChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Obtato.CommonApp.CCProxy.Communication.Communicate;
using Obtato.CommonApp.CCProxy.Communication.DataDef;
using Obtato.MessageCenter.Client.Log;

namespace Obtato.MessageCenter.Client.Model
{
    /// <summary>
    /// マイページ メッセージModel.
    /// </summary>
    public class MyPageMessageModel : INotifyPropertyChanged
    {
        public bool HasError { get; private set; }
        public WAStatusCode LastStatusCode { get; private set; }
        public Exception LastException { get; private set; }

        /// <summary>
        /// Starts as an empty array, and the setter never stores null, so readers always get a
        /// sequence.
        /// </summary>
        MyPageMessage[] _Messages = Enumerable.Empty<MyPageMessage>().ToArray();
        
        public IEnumerable<MyPageMessage> Messages { 
            get { return this._Messages; }
            private set
            {
                // Null becomes an empty array, and any other sequence is copied into a new array,
                // so later changes to the caller's collection do not reach the model.
                this._Messages = (value == null) ? Enumerable.Empty<MyPageMessage>().ToArray() : value.ToArray();
                OnPropertyChanged("Messages");
                OnMessageChanged();
            }
        }

        /// <summary>
        /// 新着メッセージの変更を通知する。
        /// </summary>
        public event EventHandler MessagesChanged;

        /// <summary>
        /// 新着メッセージの変更を通知する。
        /// </summary>
        private void OnMessageChanged()
        {
            if (this.MessagesChanged == null)
            {
                return;
            }
            this.MessagesChanged(this, EventArgs.Empty);
        }

        public MyPageMessageModel()
        {
        }

        /// <summary>
        /// マイページメッセージの更新
        /// </summary>
        public void Refresh()
        {
            try
            {
                // The status is reset first so that an offline or null-result return leaves 0
                // rather than the previous code.
                this.LastStatusCode = WAStatusCode.Success;

                if (this.Messages != null)
                {
                    // The list is emptied before the fetch, so a failed or early-returning refresh
                    // shows no old messages.
                    this.Messages = null;
                }

                if (!OnlineStatusWatcher.Instance.IsOnline) return;

                var biz = new GetUinfoMyPortalBiz();
                var messages = new List<MyPageMessage>();
                // ビジネスロジックを実行する
                var result = biz.Execute();
                if (result == null)
                {
                    // ビジネスロジックの実行結果が null
                    return;
                }


                LastStatusCode = result.Status;
                // A non-zero transport status is kept as LastStatusCode and the list stays empty.
                if (LastStatusCode != WAStatusCode.Success)
                {
                    return;
                }

                if (result.Dto == null)
                {
                    // Dto が null
                    return;
                }

                // クラウドからのエラー応答、サーバーからのエラー戻り
                if (result.Dto.Code == "ERROR")
                {
                    // Any non-zero status has already returned above, so this branch always
                    // replaces 0 with 255, which lets callers see the ERROR reply as a failure
                    // through LastStatusCode.
                    if (LastStatusCode == WAStatusCode.Success)
                    {
                        LastStatusCode = (WAStatusCode)255;
                    }

                    return;
                }

                if (result.Dto.Messages == null)
                {
                    // メッセージはゼロ件
                    return;
                }

                result.Dto.Messages.ForEach(m => { messages.Add(new MyPageMessage(m)); });

                this.Messages = messages;
                // HasError is cleared only here; the early returns above leave it as the previous
                // call set it.
                this.HasError = false;
            }
            catch (System.Exception ex)
            {
                Logger.Instance.Error(new MaintenanceCode(1000, 81), "マイページのメッセージ更新エラー", ex);
                this.LastException = ex;
                this.HasError = true;
            }
        }

        /// <summary>
        /// クリアを行う。
        /// IsUpdating をクリアしない点に注意。
        /// </summary>
        public void Clear()
        {
            this.LastStatusCode = WAStatusCode.Success;
            this.LastException = null;
            this.HasError = false;
            // The collection passes through the setter, which copies it into an empty array and
            // raises the change notification.
            this.Messages = new System.Collections.ObjectModel.ObservableCollection<MyPageMessage>();
        }

        #region メンバ

        #region プロパティ変更通知
        private void OnPropertyChanged(string propName)
        {
            if (this.PropertyChanged == null)
            {
                return;
            }
            this.PropertyChanged(this, new PropertyChangedEventArgs(propName));
        }
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #endregion
    }
}
