/*
 * Wraps one installed product for the product-selection list, copying its executable path,
 * activation status and caption at construction and choosing a status badge image from that
 * status. The grid cell size is adjusted by one pixel according to the parity of the first button
 * image's dimensions.
 */
using System.Linq;
using System.Windows.Media.Imaging;
using Obtato.IxroTo.BizLogic.Activation;
using Obtato.IxroTo.BizLogic.OnlineUpdate;
using Obtato.IxroTo.BizLogic.ProductApp;
using Obtato.YmActivate.Mvvm;

namespace Obtato.YmActivate.Wizard.ViewModel
{
    public class ProductItem : ObservableObject
    {
        /// <summary>
        /// Status is read once here and never refreshed, so StatusImage reflects the status at
        /// construction; module and product are both dereferenced and so must be non-null.
        /// </summary>
        public ProductItem(InstalledModule module, ProductInfo product)
        {
            this.Product = product;
            this.ExePath = module.ExePath;
            this.Status = product.GetActivateStatus();
            this.Caption = product.Caption;

            ModuleDefInfo moduleInfo = product.ModuleDefInfo;
            BitmapFrame bitmap = moduleInfo.ButtonImageFrames.FirstOrDefault();
            // Width is 124 when there is no image or its pixel width is even, and 125 when it is
            // odd: a 100-pixel-wide image gives 124, a 101-pixel one gives 125.
            this.GridWidth = bitmap == null || bitmap.PixelWidth % 2 == 0 ? 124 : 125;
            // Height goes the other way: an even or missing height gives 94 and an odd one gives
            // 93, so a 75-pixel-high image gets 93.
            this.GridHeight = bitmap == null || bitmap.PixelHeight % 2 == 0 ? 94 : 93;

            // Null when ButtonImageFrames is empty; the grid then stays at 124 by 94.
            this.ProductImageSource = bitmap;
        }

        public ProductInfo Product { get; private set; }

        public BitmapFrame ProductImageSource { get; private set; }

        public int GridWidth { get; private set; }

        public int GridHeight { get; private set; }

        public string ExePath { get; private set; }

        public ActivateStatus Status { get; private set; }

        public string Caption { get; private set; }

        /// <summary>
        /// 状態画像
        /// </summary>
        public BitmapImage StatusImage
        {
            // Builds a new BitmapImage on every read. Unknown and the authenticated or registered
            // statuses get the complete badge, the unauthenticated and failed ones get the not-yet
            // badge, and Deactivating gets the incomplete badge; any other value also falls back
            // to not-yet.
            get
            {
                string imageName = null;
                switch (Status)
                {
                    //完了状態
                    case Obtato.IxroTo.BizLogic.Activation.ActivateStatus.Unknown:
                    case Obtato.IxroTo.BizLogic.Activation.ActivateStatus.Authenticated:       //認証済み
                    case Obtato.IxroTo.BizLogic.Activation.ActivateStatus.UnregistedAnswerd:   //未登録(回答済み)
                    case Obtato.IxroTo.BizLogic.Activation.ActivateStatus.Registed:            //登録済み
                    case Obtato.IxroTo.BizLogic.Activation.ActivateStatus.RegistedAnswerd:     //登録済み(回答済み)
                        imageName = "YmAc_badge_complete.png";
                        break;
                    //未完了状態
                    case Obtato.IxroTo.BizLogic.Activation.ActivateStatus.Inauthenticated:     //未認証
                    case Obtato.IxroTo.BizLogic.Activation.ActivateStatus.LoseCheck:           //認証失敗
                    case Obtato.IxroTo.BizLogic.Activation.ActivateStatus.LoseAuthentication:  //認証不正
                    case Obtato.IxroTo.BizLogic.Activation.ActivateStatus.Timelag:             //時差
                        imageName = "YmAc_badge_notyet.png";                                    // 未認証
                        break;
                    //途中状態
                    case Obtato.IxroTo.BizLogic.Activation.ActivateStatus.Deactivating:        //解除中
                        imageName = "YmAc_badge_incomplete.png";                                // 不完全認証状態
                        break;
                    default:                                                                    //ありえないが、一応とっておく
                        imageName = "YmAc_badge_notyet.png";                                    // 未認証
                        break;
                }

                return new BitmapImage(new System.Uri(string.Format("/YmStartupUI;component/Wizard/Resources/Images/{0}", imageName), System.UriKind.Relative));
            }
        }
    }
}
