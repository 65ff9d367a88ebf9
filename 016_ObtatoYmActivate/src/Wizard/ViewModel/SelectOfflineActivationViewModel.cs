/*
 * Wizard page that offers offline handling, either by telephone or by going back to the activation
 * information input page, for both activation and deactivation. IsActivation selects the
 * maintenance codes and log texts for setup and for the abort and telephone commands, while the
 * page content and the navigation targets stay the same. Commands are created in OnSetup, so the
 * command properties are null before setup.
 */
using Obtato.YmActivate.Mvvm;
using Obtato.IxroTo.Log;
using Obtato.YmActivate.Wizard.ViewModel.Dialog;

namespace Obtato.YmActivate.Wizard.ViewModel
{
    public class SelectOfflineActivationViewModel : ContentPageViewModelBase
    {
        #region Constructor

        public SelectOfflineActivationViewModel()
        {
            if (IsInDesignMode)
            {
            }
        }

        #endregion // Constructor

        protected override void OnSetup()
        {
            base.OnSetup();
            // Only the maintenance code differs: 7 for activation and 13 otherwise.
            if (IsActivation)
            {
                logger.Info(new MaintenanceCode(13100, 7), "画面を初期化します。");
            }
            else
            {
                logger.Info(new MaintenanceCode(13100, 13), "画面を初期化します。");
            }
            InitializeCommands();

            // The same warning, M105, is shown in both modes.
            Owner.SetMessageBar(
                    MessageType.Warning,
                    Obtato.YmActivate.Properties.Resources.M105
            );
        }

        #region Commands

        RelayCommand _abortCommand;

        RelayCommand _navigateTelAuthPageCommand;

        RelayCommand _navigateInputPageCommand;

        void InitializeCommands()
        {
            if (IsActivation)
            {
                _abortCommand = NewCommand(() => AbortActivationProcess(), new MaintenanceCode(13010, 5), "(ユーザー操作)認証を中止するが押下されました。");
                _navigateTelAuthPageCommand = NewCommand(() => NavigateTelAuthPage(), new MaintenanceCode(13013, 1), "(ユーザー操作)電話で認証を行うが押下されました。");
            }
            else
            {
                _abortCommand = NewCommand(() => AbortActivationProcess(), new MaintenanceCode(13018, 4), "(ユーザー操作)解除を中止するが押下されました。");
                _navigateTelAuthPageCommand = NewCommand(() => NavigateTelAuthPage(), new MaintenanceCode(13021, 1), "(ユーザー操作)電話で解除を行うが押下されました。");
            }
            // The return-to-input command is the same in both modes.
            _navigateInputPageCommand = NewCommand(() => NavigateInputPage(), new MaintenanceCode(13015, 2), "(ユーザー操作)認証情報入力へ戻るが押下されました。");
        }

        public RelayCommand AbortCommand
        {
            get { return _abortCommand; }
        }

        void AbortActivationProcess()
        {
            ShowConfirmCancelDialog();
        }

        /// <summary>
        /// 「電話で認証を行う」
        /// </summary>
        public RelayCommand NavigateTelAuthPageCommand
        {
            get { return _navigateTelAuthPageCommand; }
        }

        /// <summary>
        /// The process type in the context is not changed here, so the next page sees the same type
        /// as this one.
        /// </summary>
        void NavigateTelAuthPage()
        {
            Navigate(new TelephoneActivationViewModel());
        }

        /// <summary>
        /// 「認証情報入力へ戻る」
        /// </summary>
        public RelayCommand NavigateInputPageCommand
        {
            get { return _navigateInputPageCommand; }
        }

        void NavigateInputPage()
        {
            Navigate(new InputActivationInfoViewModel());
        }

        #endregion // Commands
    }
}
