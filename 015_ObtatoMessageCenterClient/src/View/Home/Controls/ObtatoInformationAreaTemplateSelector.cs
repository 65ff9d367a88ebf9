/*
 * Maps each list item to a DataTemplate resource key by its runtime type and returns the template
 * found from the owning ItemsControl. The type checks run top to bottom and the first match wins.
 * Anything unmatched, including null, keeps NoDisplayItemTemplate.
 */
using System.Windows;
using System.Windows.Controls;
using Obtato.MessageCenter.Client.Model;

namespace Obtato.MessageCenter.Client.View.Home.Controls
{
    /// <summary>
    /// ObtatoInformationAreaのクラスです。
    /// </summary>
    public class ObtatoInformationAreaTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// The ItemsControl whose FindResource lookup supplies the templates. The lookup searches
        /// its own resources, then its ancestors, then the application.
        /// </summary>
        private readonly ItemsControl OwnerElement;

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="list">アイテム内容を表示するコントロールへのリファレンス</param>
        public ObtatoInformationAreaTemplateSelector(ItemsControl list)
        {
            OwnerElement = list;
        }

        /// <summary>
        /// テンプレートを選択する時に使用するメソッドです。
        /// </summary>
        /// <param name="item">テンプレートを選択する先のオブジェクト/クラス</param>
        /// <param name="container">テンプレートを取得する元のオブジェクトへのリファレンス</param>
        /// <returns>指定したクラスに対応するDataTemplate</returns>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            string templateString = "NoDisplayItemTemplate";    //default value

            // MyPageMessage is tested before DeliveryMessage, so an item matching both types would
            // get the my-page template.
            if (item is MyPageMessage)
            {
                templateString = "MypageMessagesItemTemplate";  //マイページメッセ−ジを取得した場合
            }
            else if (item is DeliveryMessage)
            {
                templateString = "MessageItemTemplate";         //個別メッセージを取得した場合
            }
            else if (item is ProductLicenseInfo)
            {
                ProductLicenseInfo info = item as ProductLicenseInfo;
                // The license flags are tried in priority order: activation, then user
                // registration, then product registration. For example, an item needing both
                // activation and user registration gets ProductLicenseItemTemplate. With no flag
                // set it keeps the fallback key.
                if (info.IsNeedLicenseActivation)
                {
                    templateString = "ProductLicenseItemTemplate";      //ライセンス認証を取得した場合
                }
                else if (info.IsNeedUserRegistration)
                {
                    templateString = "UserRegistrationItemTemplate";    //ユーザー登録を取得した場合
                }
                else if (item as ProductLicenseInfo != null && info.IsNeedProductRegistration)
                {
                    // Keys are matched against resource keys exactly as spelled here, so changing
                    // either side alone breaks the lookup.
                    templateString = "ProductRetistrationItemTemplate"; //製品登録を取得した場合
                }
            }
            else if (item is LoginInformationModel)
            {
                templateString = "LoginItemTemplate";               //ログイン情報を取得した場合
            }
            else if (item is UnreadDataInformationModel)
            {
                templateString = "UnreadDataItemTemplate";          //未読データの情報を取得した場合
            }
            else if (item is NoProductInstalledInformationModel)
            {
                templateString = "NoProductInstalledItemTemplate";  //製品がインストールされていない場合
            }
            else if (item is OfflineErrorInformationModel)
            {
                templateString = "OfflineErrorItemTemplate";        //オフライン中のエラー情報を取得した場合
            }
            else if (item is TimeoutErrorInformationModel)
            {
                templateString = "TimeoutErrorItemTemplate";        //終了タイムアウトエラーの場合
            }
            else if (item is NetworkErrorInformationModel)
            {
                templateString = "NetworkErrorItemTemplate";        //ネットワークエラーの情報を取得した場合
            }
            else if (item is UnknownErrorInformationModel)
            {
                templateString = "UnknownErrorItemTemplate";        //不明なエラー情報を取得した場合
            }
            else if (item is MessageNotExistInformationModel)
            {
                templateString = "MessageNotExistItemTemplate";     //メッセージが存在しない場合
            }
            else if (item is Tls12NavigationMessage)
            {
                templateString = "Tls12NavigationMessagesItemTemplate"; //Tls1.1→Tls1.2への切り替え案内を表示する
            }

            //this.OwnerElementに対して、templateStringで取得したテンプレートを検索
            return OwnerElement.FindResource(templateString) as DataTemplate;

        }
    }
}
