/*
 * Exposes the contracted online services held in the main view model's product tab data, and a
 * command that opens one service's URL. It forwards the data's change notice for OnlineItems so
 * the list refreshes when the product data is reloaded.
 */
namespace Obtato.MessageCenter.Client.ViewModel
{
    using System.Collections.Generic;
    using Obtato.MessageCenter.Client.Model;

    /// <summary>
    /// オンラインサービスの画面：契約中のオンラインサービスを開く
    /// </summary>
    internal class OnlineServiceViewModel : ViewModelBase
    {
        private readonly InformationWindowViewModel mainViewModel;

        public OnlineServiceViewModel(InformationWindowViewModel mainViewModel)
        {
            this.mainViewModel = mainViewModel;
            this.ExecOnlineServiceCommand = new DelegateCommand<OnlineServiceInfo>(this.ExecOnlineService);
            // OnlineItems only forwards to ProductTabData and has no field of its own, so its
            // change must be relayed here or bindings would keep the old list.
            mainViewModel.ProductTabData.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == "OnlineItems")
                {
                    this.OnPropertyChanged("OnlineItems");
                }
            };
        }

        /// <summary>
        /// 契約中のオンラインサービス（製品の情報を読み直すと通知する）
        /// </summary>
        public IEnumerable<OnlineServiceInfo> OnlineItems
        {
            get { return this.mainViewModel.ProductTabData.OnlineItems; }
        }

        /// <summary>
        /// オンラインサービスを開く
        /// </summary>
        public DelegateCommand<OnlineServiceInfo> ExecOnlineServiceCommand { get; private set; }

        /// <summary>
        /// A null parameter, for example when nothing is selected, is ignored; otherwise the
        /// service's URL goes through the main view model's my-page opener.
        /// </summary>
        private void ExecOnlineService(OnlineServiceInfo info)
        {
            if (info != null)
            {
                this.mainViewModel.OpenMyPageUrl(info.Url);
            }
        }
    }
}
