/*
 * Acts as the view model of the wizard's main window: it owns the shared WizardContext, holds the
 * current content page and an optional modal dialog, and drives the message bar and version text.
 * Pages are swapped through CurrentPageViewModel, which cleans up the old page, sets Owner on the
 * new one and falls back to an error page when an access exception is raised. Setting
 * DialogViewModel sets the dialog up from the context and disables the current page until the
 * dialog raises RequestClose, which may carry a next page to show. Closing clears the context's
 * current product before RequestClose reaches its handlers.
 */
using System;
using System.Windows.Media.Imaging;

using Obtato.YmActivate.Mvvm;
using Obtato.IxroTo.Log;
using Obtato.YmUtil;
using Obtato.YmActivate.Wizard.ViewModel.Dialog;
using Obtato.YmActivate.Wizard.View;
using Obtato.YmActivate.Wizard.Model;
using Obtato.IxroTo.BizLogic;
using Obtato.IxroTo.BizLogic.ProductApp;
using Obtato.IxroTo.BizLogic.Activation;
using Obtato.YmActivate.Wizard.Utility;
using Obtato.IxroTo.Win32;
using Obtato.YmUtil.Toolkit;

namespace Obtato.YmActivate.Wizard.ViewModel
{
    public class MainWindowViewModel : ViewModelBase, IMainWindowViewModel
    {
        #region Constructors

        public MainWindowViewModel()
        {
            // Commands are created before anything else, so CloseCommand already returns a command
            // once construction ends.
            InitializeCommands();

            _context = new WizardContext();

            if( IsInDesignMode )
            {
            }

            #region バージョン情報

            System.Version ver = this.GetType().Assembly.GetName().Version;
            Version = string.Format("Ver {0}.{1}.{2}", ver.Major, ver.Minor, ver.Build);

            #endregion
        }

        #endregion // Constructors

        #region CloseCommand

        private RelayCommand _closeCommand;

        private void InitializeCommands()
        {
            _closeCommand = new RelayCommand(() => OnRequestClose());
        }

        public RelayCommand CloseCommand
        {
            get { return _closeCommand; }
        }

        #endregion // CloseCommand

        #region RequestClose [event]

        /// <summary>
        /// Raised when this workspace should be removed from the UI.
        /// </summary>
        public event EventHandler RequestClose;

        /// <summary>
        /// Runs when CloseCommand executes: it logs the user action under maintenance code 13000
        /// and then takes the same CloseWindow path that other callers use.
        /// </summary>
        void OnRequestClose()
        {
            logger.Info(new MaintenanceCode(13000), "(ユーザー操作)画面を閉じるが押下されました。");

            CloseWindow();
        }

        #endregion

        #region View

        private MainWindowView _view;

        public MainWindowView View
        {
            get
            {
                return _view;
            }
            set
            {
                if (_view != value)
                {
                    _view = value;
                    this.OnPropertyChanged(() => this.View);
                }
            }
        }

        #endregion // View

        #region Context

        /// <summary>
        /// Assigned only in the constructor and never replaced, so pages and dialogs reaching it
        /// through Owner.Context share one instance.
        /// </summary>
        private WizardContext _context;

        public WizardContext Context
        {
            get 
            { 
                return _context; 
            }
        }

        #endregion // Context

        #region CurrentPageViewModel

        private ContentPageViewModelBase _currentPageViewModel;

        /// <summary>
        /// Setting a different page runs ChangeContentPageViewModel, which may store an
        /// ErrorViewModel instead of the given value, so the getter can return something other than
        /// what was assigned; PropertyChanged is raised in both cases.
        /// </summary>
        public ContentPageViewModelBase CurrentPageViewModel
        {
            get { return _currentPageViewModel; }
            set
            {
                if (_currentPageViewModel != value)
                {
                    ChangeContentPageViewModel(value);
                    this.OnPropertyChanged(() => CurrentPageViewModel);
                }
            }
        }

        #endregion // CurrentPageViewModel

        #region DialogViewModel

        private DialogViewModelBase _dialogViewModel;

        public DialogViewModelBase DialogViewModel
        {
            get { return _dialogViewModel; }
            set
            {
                if (_dialogViewModel != value)
                {
                    // Assigning a non-null dialog requires CurrentPageViewModel to be set, because
                    // that page is disabled while the dialog is shown.
                    _dialogViewModel = value;

                    if (_dialogViewModel != null)
                    {
                        // The dialog is configured from the context's Mode, Type and ProductName
                        // as they stand at this moment, so the context must be updated before the
                        // dialog is assigned.
                        _dialogViewModel.Setup(_context.Mode, _context.Type, _context.ProductName);
                        _dialogViewModel.RequestClose += OnDailogRequestClose;
                        IsShowingDialog = true;
                        CurrentPageViewModel.IsEnabled = false;
                    }
                    else
                    {
                        // Assigning null here only hides the dialog; unsubscribing and re-enabling
                        // the page are done in OnDailogRequestClose.
                        IsShowingDialog = false;
                    }

                    this.OnPropertyChanged(() => DialogViewModel);
                }
            }
        }

        #endregion // DialogViewModel

        #region Title

        private string _title;

        public string Title
        {
            get { return _title; }
            set
            {
                if (_title != value)
                {
                    _title = value;
                    this.OnPropertyChanged(() => Title);
                }
            }
        }

        #endregion // Title

        #region Version

        public string Version
        {
            get;
            private set;
        }

        #endregion

        #region MessageBarType

        private MessageType _messageBarType;

        public MessageType MessageBarType
        {
            get { return _messageBarType; }
            set
            {
                // Only a real change notifies and refreshes the image, so setting the same type
                // twice does not rebuild the BitmapImage.
                if (_messageBarType != value)
                {
                    _messageBarType = value;
                    this.OnPropertyChanged(() => MessageBarType);

                    UpdateMessageBarImage();
                }
            }
        }
        #endregion // MessageBarType

        #region MessageBarImage

        private BitmapImage _messageBarImage;

        public BitmapImage MessageBarImage
        {
            get { return _messageBarImage; }
            // Private setter: the image is derived only from MessageBarType through
            // UpdateMessageBarImage.
            private set
            {
                if (_messageBarImage != value)
                {
                    _messageBarImage = value;
                    this.OnPropertyChanged(() => MessageBarImage);
                }
            }
        }

        #endregion // MessageBarImage

        #region MessageBarText

        private string _messageBarText;

        public string MessageBarText
        {
            get { return _messageBarText; }
            set
            {
                if (_messageBarText != value)
                {
                    _messageBarText = value;
                    this.OnPropertyChanged(() => MessageBarText);
                }
            }
        }

        #endregion // MessageBarText

        #region IsShowingDialog

        private bool _isShowingDialog;

        public bool IsShowingDialog
        {
            get { return _isShowingDialog; }
            set
            {
                if (_isShowingDialog != value)
                {
                    _isShowingDialog = value;
                    this.OnPropertyChanged(() => IsShowingDialog);
                }
            }
        }

        #endregion // IsShowingDialog
        #region IsEnabled

        private bool _isEnabled = true;

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                if (_isEnabled != value)
                {
                    _isEnabled = value;
                    OnPropertyChanged(() => IsEnabled);
                }
            }
        }

        #endregion // IsEnabled

        #region IsWaitCursor

        private bool _isWaitCursor;

        /// <summary>
        /// この値がtrueの場合、アプリケーションはCommonResources.xamlの
        /// Style[app_mainframe_onwork]に設定されているカーソルが表示されます
        /// </summary>
        public bool IsWaitCursor
        {
            get { return _isWaitCursor; }
            set
            {
                if (_isWaitCursor != value)
                {
                    _isWaitCursor = value;
                    this.OnPropertyChanged(() => IsWaitCursor);
                }
            }
        }

        #endregion // IsWaitCursor

        /// <summary>
        /// Clears Context.CurrentProduct before raising RequestClose, so handlers no longer see the
        /// product selected earlier; copying the event into a local keeps the null check and the
        /// call on the same delegate.
        /// </summary>
        public void CloseWindow()
        {
            Context.CurrentProduct = null;

            var handlers = RequestClose;
            if (handlers != null)
            {
                handlers(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The type is set before the text, so the icon is already updated when the text changes;
        /// passing MessageType.None shows text without an icon.
        /// </summary>
        public void SetMessageBar(MessageType type, string message)
        {
            MessageBarType = type;
            MessageBarText = message;
        }

        /// <summary>
        /// Resets both parts; with None, UpdateMessageBarImage sets MessageBarImage to null.
        /// </summary>
        public void ClearMessageBar()
        {
            MessageBarType = MessageType.None;
            MessageBarText = null;
        }

        /// <summary>
        /// Maps Information, Warning and Error to a packed resource image in the YmStartupUI
        /// assembly; any other type, such as None, leaves imageName null and clears the image. For
        /// Warning the URI becomes
        /// /YmStartupUI;component/Wizard/Resources/Images/YmAc_bar_warn.png.
        /// </summary>
        private void UpdateMessageBarImage()
        {
            string imageName = null;
            switch (MessageBarType)
            {
                case MessageType.Information:
                    imageName = "YmAc_bar_info.png";
                    break;
                case MessageType.Warning:
                    imageName = "YmAc_bar_warn.png";
                    break;
                case MessageType.Error:
                    imageName = "YmAc_bar_stop.png";
                    break;
            }

            if (imageName == null)
            {
                MessageBarImage = null;
                return;
            }

            BitmapImage image = new BitmapImage(new Uri(string.Format("/YmStartupUI;component/Wizard/Resources/Images/{0}", imageName), UriKind.Relative));
            MessageBarImage = image;
        }

        #region [Private] ChangeContentPageViewModel

        /// <summary>
        /// Swaps the page in two stages: cleanup of the old page, then storing the new one and
        /// setting its Owner to this window. Only AccessDeniedException and the Win32
        /// AccessViolationException are caught; any other exception leaves the field as it was at
        /// the moment of failure and propagates to the setter's caller.
        /// </summary>
        private void ChangeContentPageViewModel(ContentPageViewModelBase value)
        {
            string detailMessage = null;
            try
            {
                if (_currentPageViewModel != null)
                {
                    _currentPageViewModel.Cleanup();
                }

                _currentPageViewModel = value;
                _currentPageViewModel.Owner = this;
            }
            catch (AccessDeniedException)   // 書き込み権限なし
            {
                //注：アクティベーター使用者が一般ユーザーであることが前提の処理

                string supportFolder = FilePath.GetObtatoSupportDirectory();
                // The detail text is built from resource M022 with the support directory and the
                // contact info; the AccessViolationException case below uses M023 without a
                // folder.
                detailMessage = string.Format(Obtato.IxroTo.Properties.Resources.M022, supportFolder, Obtato.YmActivate.Properties.Resources.Info_CCInfo);
            }
            catch (Obtato.IxroTo.Win32.AccessViolationException) // スーパーバイザーバイオレーションの場合
            {
                //注：アクティベーター使用者が一般ユーザーであることが前提の処理
                detailMessage = string.Format(Obtato.IxroTo.Properties.Resources.M023, Obtato.YmActivate.Properties.Resources.Info_CCInfo);
            }

            // A non-null detail message means one of the two exceptions occurred; the page current
            // at that point is cleaned up and replaced by an ErrorViewModel whose Owner is also
            // this window.
            if (detailMessage != null)
            {
                ErrorViewModel error = new ErrorViewModel(true);
                error.Message = Obtato.YmActivate.Properties.Resources.M108;
                error.DetailedMessage = detailMessage;

                // If Cleanup of the old page threw, that old page is still stored here; otherwise
                // it is the new page, which failed while its Owner was being set.
                if (_currentPageViewModel != null)
                {
                    _currentPageViewModel.Cleanup();
                }

                _currentPageViewModel = error;
                _currentPageViewModel.Owner = this;
            }
        }

        #endregion // [Private] ChangeContentPageViewModel

        /// <summary>
        /// Handles RequestClose from the dialog set through DialogViewModel: it unsubscribes first,
        /// then clears the field directly, so the DialogViewModel setter and its PropertyChanged do
        /// not run, hides the dialog and re-enables the current page.
        /// </summary>
        private void OnDailogRequestClose(object sender, EventArgs e)
        {
            _dialogViewModel.RequestClose -= OnDailogRequestClose;
            _dialogViewModel = null;
            IsShowingDialog = false;
            CurrentPageViewModel.IsEnabled = true;

            // Navigation happens only when the event args are DialogRequestCloseEventArgs with a
            // NextPage; a plain EventArgs or a null NextPage keeps the current page.
            DialogRequestCloseEventArgs eventArgs = e as DialogRequestCloseEventArgs;
            if (eventArgs == null || eventArgs.NextPage == null)
            {
                return;
            }
            // Goes through the property setter, so the old page is cleaned up and the new page
            // gets this window as Owner.
            CurrentPageViewModel = eventArgs.NextPage;
        }

        #region Logger

        /// <summary>
        /// A single static Logger shared by all instances of this view model.
        /// </summary>
        static Logger logger = new Logger();

        #endregion // Logger
    }
}
