/*
 * Builds the home screen's view model from the product data and launcher models it is given. It
 * creates the information area and routes that area's login, product-registration and my-page
 * requests back to the main window's view model. Refresh lets subscribers act first, then reloads
 * the information area and announces the product data again.
 */
namespace Obtato.MessageCenter.Client.ViewModel.Home
{
    using System;
    using Obtato.MessageCenter.Client.Model;

    /// <summary>
    /// ホーム画面：製品ボタンとお知らせ
    /// </summary>
    internal class HomeViewModel : ViewModelBase
    {
        /// <summary>
        /// The main view model is not stored; the lambdas below capture it, so the requests reach
        /// whatever it holds when they fire.
        /// </summary>
        public HomeViewModel(
            InformationWindowViewModel mainViewModel,
            ProductTabData productData,
            ProductLauncherViewModel productLauncherViewModel,
            ProductToolMenuViewModel productToolMenuViewModel,
            ObtatoMessageModel obtatoMessageModel,
            MyPageMessageModel myPageMessageModel)
        {
            this.ProductData = productData;
            this.ProductLauncherViewModel = productLauncherViewModel;
            this.InformationAreaViewModel = new ObtatoInformationAreaViewModel(
                productLauncherViewModel, productToolMenuViewModel, productData,
                obtatoMessageModel, myPageMessageModel, mainViewModel);
            // Runs the same toggle as the settings menu, so this logs out instead when a user is
            // already logged in.
            this.InformationAreaViewModel.LoginRequest += (s, e) => mainViewModel.ConfigMenuViewModel.LoginLogoutCommand.Execute();
            this.InformationAreaViewModel.ProductRegisterRequest += (s, e) => mainViewModel.ShowProductRegisterPage(e.ProductId);
            this.InformationAreaViewModel.MyPageMessageRequest += (s, e) => mainViewModel.OpenMyPageUrl(e.Url);
        }

        public ProductTabData ProductData { get; private set; }

        public ProductLauncherViewModel ProductLauncherViewModel { get; private set; }

        public ObtatoInformationAreaViewModel InformationAreaViewModel { get; private set; }

        /// <summary>
        /// 更新を始める前
        /// </summary>
        public event EventHandler Refreshing;

        /// <summary>
        /// 製品とお知らせの表示を更新します。
        /// </summary>
        public void Refresh()
        {
            // Copying the delegate to a local keeps the null check and the call on the same
            // handler list.
            var handler = this.Refreshing;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }

            // Refreshing is raised before this reload, and ProductData is announced last so
            // bindings re-read it after the information area has updated.
            this.InformationAreaViewModel.Refresh();
            this.OnPropertyChanged("ProductData");
        }
    }
}
