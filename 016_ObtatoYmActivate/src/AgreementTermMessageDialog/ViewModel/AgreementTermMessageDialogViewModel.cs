/*
 * Holds the data the contract-term dialog binds to: a resource title, the message text, a system
 * warning icon, and two checkbox flags. Only the checked flag changes after construction, and it
 * raises a change notification. The manager reads that flag after the modal dialog closes.
 */
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using Obtato.IxroTo.MVVM;
using Obtato.IxroTo;
using Obtato.YmUtil;

namespace Obtato.YmActivate.AgreementTermMessageDialog.ViewModel
{
    /// <summary>
    /// 契約期間メッセージダイアログのビューモデル
    /// </summary>
    public class AgreementTermMessageDialogViewModel : ViewModelBase
    {
        #region property

        /// <summary>
        /// タイトル取得用プロパティ
        /// </summary>
        public string Title
        {
            get;
            private set;
        }

        /// <summary>
        /// メッセージ取得用プロパティ
        /// </summary>
        public string Message
        {
            get;
            private set;
        }

        /// <summary>
        /// アイコン画像取得用プロパティ
        /// </summary>
        public ImageSource IconImage
        {
            get;
            private set;
        }

        /// <summary>
        /// OKボタンコマンド
        /// </summary>
        public ICommand OKCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Backing field for the checkbox; it is changed only through the property setter, which
        /// notifies the bound view.
        /// </summary>
        private bool _isCheckHiddenMessege;

        /// <summary>
        /// 「今後このメッセージを表示しない」チェック状態
        /// </summary>
        public bool IsCheckHiddenMessege
        {
            get
            {
                return _isCheckHiddenMessege;
            }

            set
            {
                _isCheckHiddenMessege = value;
                // The lambda names the property for the notification, so a rename keeps the
                // binding update correct without a string literal.
                this.OnPropertyChanged(() => this.IsCheckHiddenMessege);
            }
        }

        /// <summary>
        /// Fixed in the constructor and exposed without a setter, so whether the checkbox is shown
        /// cannot change while the dialog is open.
        /// </summary>
        private bool _isVisibleCheckHidden;

        /// <summary>
        /// 「今後このメッセージを表示しない」チェック表示状態
        /// </summary>
        public bool IsVisibleCheckHidden
        {
            get
            {
                return _isVisibleCheckHidden;
            }
        }
        #endregion

        #region ctor

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="message">メッセージ本文</param>
        /// <param name="isVisibleCheckHidden">「次回から実行時に表示しない」チェックボックスの表示状態</param>
        public AgreementTermMessageDialogViewModel(string message, bool isVisibleCheckHidden)
        {
            // プロパティの設定
            this.Title = Obtato.IxroTo.Properties.Resources.ActivateCaption;
            // The message is stored exactly as passed, without any formatting.
            this.Message = message;
            _isVisibleCheckHidden = isVisibleCheckHidden;
            // Starts unchecked, so a hide entry is recorded only when the user ticks the box.
            _isCheckHiddenMessege = false;
         
            // 表示内容の設定
            this.SetMessageIcon();

        }
        #endregion

        #region private method

        /// <summary>
        /// アイコン設定
        /// </summary>
        private void SetMessageIcon()
        {
            //アイコン画像を設定
            this.IconImage = Imaging.CreateBitmapSourceFromHIcon(System.Drawing.SystemIcons.Warning.Handle,
                System.Windows.Int32Rect.Empty,
                System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
        }

        #endregion
    }
}
