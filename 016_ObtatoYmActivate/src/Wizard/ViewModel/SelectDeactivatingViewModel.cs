/*
 * Wizard page shown for a product left in the Deactivating state, letting the user resume
 * deactivation, start activation instead, or abort through the cancel confirmation dialog.
 * Choosing a path first writes the process type into the shared context, raises
 * ActivationModeSelected with that type and then navigates to the matching page. Commands are
 * created during OnSetup, so their properties return null until the page has been set up.
 */
using System;

using Obtato.YmActivate.Mvvm;
using Obtato.IxroTo.Log;

namespace Obtato.YmActivate.Wizard.ViewModel
{
    public class SelectDeactivatingViewModel : ContentPageViewModelBase
    {
        #region Constructor

        public SelectDeactivatingViewModel()
        {
            if (IsInDesignMode)
            {
            }
        }

        #endregion // Constructor

        protected override void OnSetup()
        {
            base.OnSetup();
            logger.Info(new MaintenanceCode(13100, 26), "画面を初期化します。");

            InitializeCommands();

            // Shows warning M109 on the owner window's message bar; Owner must already be set when
            // OnSetup runs.
            Owner.SetMessageBar(
                    MessageType.Warning,
                    Obtato.YmActivate.Properties.Resources.M109
            );
        }

        #region Commands

        RelayCommand _abortCommand;

        RelayCommand _navigateStartDeauthPageCommand;

        RelayCommand _navigateInputPageCommand;

        /// <summary>
        /// Each command is built by NewCommand from the action, a maintenance code and the
        /// user-action log text.
        /// </summary>
        void InitializeCommands()
        {
            _abortCommand = NewCommand(() => AbortActivationProcess(), new MaintenanceCode(13018, 8), "(ユーザー操作)解除を中止するが押下されました。");
            _navigateStartDeauthPageCommand = NewCommand(() => NavigateStartDeauthPage(), new MaintenanceCode(13019), "(ユーザー操作)解除を開始するが押下されました。");
            _navigateInputPageCommand = NewCommand(() => NavigateInputPage(), new MaintenanceCode(13002, 2), "(ユーザー操作)認証を開始するが押下されました。");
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
        /// 「解除を開始する。」
        /// </summary>
        public RelayCommand NavigateStartDeauthPageCommand
        {
            get { return _navigateStartDeauthPageCommand; }
        }

        void NavigateStartDeauthPage()
        {
            // The type is set before the event is raised because OnActivationModeSelected reads it
            // back from Owner.Context.Type.
            Owner.Context.Type = ProcessType.Deactivation;
            OnActivationModeSelected();

            Navigate(new StartDeactivationViewModel());
        }

        /// <summary>
        /// 「認証画面を開始する。」
        /// </summary>
        public RelayCommand NavigateInputPageCommand
        {
            get { return _navigateInputPageCommand; }
        }

        void NavigateInputPage()
        {
            // Same order as NavigateStartDeauthPage: the context type is set, subscribers are
            // told, then the input page is shown.
            Owner.Context.Type = ProcessType.Activation;
            OnActivationModeSelected();

            Navigate(new InputActivationInfoViewModel());
        }

        #endregion // Commands

        #region ActivationModeSelected [event]

        public event EventHandler<ActivationModeSelectedEventArgs> ActivationModeSelected;

        /// <summary>
        /// Raises the event only when there are subscribers, passing the context's current
        /// ProcessType.
        /// </summary>
        void OnActivationModeSelected()
        {
            if (ActivationModeSelected != null)
            {
                ActivationModeSelected(this, new ActivationModeSelectedEventArgs(Owner.Context.Type));
            }
        }

        #endregion // ActivationModeSelected [event]
    }
}
