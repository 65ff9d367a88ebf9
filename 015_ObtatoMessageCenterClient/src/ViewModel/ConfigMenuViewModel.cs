/*
 * Runs the settings menu's single login/logout command against the app-wide AppModel singleton,
 * and hands page display and user-info refresh to the main window's view model.
 */
namespace Obtato.MessageCenter.Client.ViewModel
{
    using Obtato.CommonApp.CCProxy.Communication.Communicate;

    /// <summary>
    /// 設定メニュー（ログイン・ログアウト）
    /// </summary>
    internal class ConfigMenuViewModel : ViewModelBase
    {
        /// <summary>
        /// Used to refresh the shown user after logout and to open the my-page address when not
        /// logged in.
        /// </summary>
        private readonly InformationWindowViewModel mainViewModel;

        /// <summary>
        /// Backing field for IsSuggestMessageForConfig. The setter raises PropertyChanged on every
        /// assignment, even when the value is unchanged.
        /// </summary>
        private bool isSuggestMessageForConfig;

        public ConfigMenuViewModel(InformationWindowViewModel mainViewModel)
        {
            this.mainViewModel = mainViewModel;
            this.LoginLogoutCommand = new DelegateCommand(this.LoginLogout);
        }

        /// <summary>
        /// 設定メニューにログインの案内を表示するかどうか
        /// </summary>
        public bool IsSuggestMessageForConfig
        {
            get { return this.isSuggestMessageForConfig; }
            set
            {
                this.isSuggestMessageForConfig = value;
                this.OnPropertyChanged("IsSuggestMessageForConfig");
            }
        }

        /// <summary>
        /// ログイン中はログアウト、ログインしていなければマイページ（ログイン画面）を開きます。
        /// </summary>
        public DelegateCommand LoginLogoutCommand { get; private set; }

        /// <summary>
        /// Picks the branch from the current login state. A logged-in user is logged out and the
        /// main view is told to redraw the user info; otherwise the my-page address from the URL
        /// manager is opened.
        /// </summary>
        private void LoginLogout()
        {
            if (AppModel.Singleton.IsLoggedIn)
            {
                AppModel.Singleton.Logout();
                this.mainViewModel.UpdateLoginUserInfo();
            }
            else
            {
                this.mainViewModel.OpenMyPageUrl(this.mainViewModel.UrlManager.MyPageURL);
            }
        }
    }
}
