/*
 * Builds the list of product items from installed modules read from the registry, starting each
 * product and collecting per-module load errors keyed by executable path. While the loop runs,
 * SuspendableMessageBox show calls are routed to a handler: error-icon messages are recorded as
 * the current module's error, and other messages are shown through DialogService with the product
 * caption appended. The fields _product and _message hold the module currently being loaded; Load,
 * LoadProductInfo and the handler share them, and they are reset after each module.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using Obtato.IxroTo.BizLogic.Activation;
using Obtato.IxroTo.BizLogic.OnlineUpdate;
using Obtato.IxroTo.BizLogic.ProductApp;
using Obtato.IxroTo.BizLogic;
using Obtato.IxroTo.Log;
using Obtato.YmUtil;
using Obtato.IxroTo.Properties;
using Obtato.IxroTo.Win32;


namespace Obtato.YmActivate.Wizard.ViewModel
{
    public class ProductItemLoader
    {
        #region Constructors

        /// <summary>
        /// The error dictionary starts empty and is refilled by each Load.
        /// </summary>
        internal ProductItemLoader()
        {
            StackMessages = new Dictionary<string, ProductLoadError>();
        }

        #endregion // Constructors

        #region Properties

        public ObservableCollection<ProductItem> ProductItems
        {
            get { return _productItems; }
        }

        internal Dictionary<string, ProductLoadError> StackMessages { get; private set; }

        #endregion // Properties

        /// <summary>
        /// Results from any earlier call are cleared first, so ProductItems and StackMessages
        /// describe only the latest run.
        /// </summary>
        public void Load()
        {
            _productItems.Clear();
            StackMessages.Clear();
            _product = null;
            _message = null;

            // アクティベートの処理後は、OUPの情報も同じく変更されている可能性があるので
            // アクティベーターでの管理対象の製品を取得し直す。
            InstalledModule[] modules = InstalledModule.LoadFromRegistry(m => !string.IsNullOrEmpty(m.ExePath));
            // Returns before subscribing when no module has an executable path, leaving both
            // collections empty.
            if (modules == null || modules.Length == 0)
                return;

            // The handler is attached and suspension is turned on only for the loop; both are
            // undone after it.
            SuspendableMessageBox.SuspendingShowCalled += new EventHandler<SuspendingShowCalledEventArgs>(SuspendableMessageBox_SuspendingShowCalled);
            SuspendableMessageBox.IsSuspending = true;

            foreach (InstalledModule module in modules)
            {
                try
                {
                    LoadProductInfo(module.ExePath);
                }
                catch (System.Exception) //モジュール辞書ファイルが無い、OUPファイルが無いなどの場合はエラーを無視して次へ
                {
                    // Any exception for a module is swallowed; a message already set by the
                    // handler or by LoadProductInfo is kept, otherwise a generic M201 message with
                    // the contact flag set is stored.
                    if(_message == null || string.IsNullOrEmpty(_message.Message))
                    {
                        _message = new ProductLoadError(
                            string.Format(Obtato.IxroTo.Properties.Resources.M201, "なし"),
                            true
                        );
                    }
                }
                finally
                {
                    // Each module with a message is logged and added under its ExePath;
                    // Dictionary.Add throws if two modules share the same ExePath.
                    if (_message != null && !string.IsNullOrEmpty(_message.Message))
                    {
                        logger.Error(new MaintenanceCode(13026),
                            string.Format("製品情報の読み込みに失敗しました。{0}モジュール名:{1}{0}メッセージ:{2}", System.Environment.NewLine, module.Name, _message.Message)
                            );
                        StackMessages.Add(module.ExePath, _message);
                    }

                    // _product is assigned before StartupProduct runs, so a module whose startup
                    // threw still gets an item once its ProductInfo was constructed; only a
                    // failing constructor leaves no item.
                    if (_product != null)
                    {
                        ProductItem item = new ProductItem(module, _product);
                        _productItems.Add(item);
                    }
                    // Resetting here keeps one module's product and error from carrying over into
                    // the next.
                    _product = null;
                    _message = null;
                }
            }

            SuspendableMessageBox.SuspendingShowCalled -= new EventHandler<SuspendingShowCalledEventArgs>(SuspendableMessageBox_SuspendingShowCalled);
            SuspendableMessageBox.IsSuspending = false;            
        }

        void LoadProductInfo(string path)
        {
            _product = new ProductInfo(path);
            _product.StartupProduct();

            // An Unauthenticated product gets error M002 without contact info but is still listed,
            // since _product stays set.
            if (_product.GetActivateStatus() == ActivateStatus.Unauthenticated)
            {
                _message = new ProductLoadError(Obtato.IxroTo.Properties.Resources.M002, false);
            }
        }

        /// <summary>
        /// Runs for each suspended message-box call during Load; a message with the Hand icon
        /// becomes the current module's error, replacing any earlier one.
        /// </summary>
        void SuspendableMessageBox_SuspendingShowCalled(object sender, SuspendingShowCalledEventArgs e)
        {
            if (
                e.Icon.HasValue &&
                (e.Icon.Value == MessageBoxImage.Hand ||
                e.Icon.Value == MessageBoxImage.Hand ||
                e.Icon.Value == MessageBoxImage.Hand))
            {
                // 通常エラーをメモするため
                _message = new ProductLoadError(e.Message, e.IsShowContact);
            }
            else
            {
                // Other messages are shown at once with the product caption appended when known:
                // caption "Title" and product caption "Prod" give "Title - Prod"; with no product
                // or an empty caption the original caption is kept.
                string caption = _product == null || string.IsNullOrEmpty(_product.Caption) ? e.Caption : e.Caption + " - " + _product.Caption;

                Utility.DialogService.Show(
                    new SuspendingShowCalledEventArgs(e.Owner, e.Message, caption, e.Button, e.Icon, e.DefaultResult, e.Options, e.IsShowContact));
            }
        }

        ObservableCollection<ProductItem> _productItems = new ObservableCollection<ProductItem>();

        ProductInfo _product;

        ProductLoadError _message;

        static Logger logger = new Logger();
    }

    /// <summary>
    /// Holds one module's load error text and whether contact information should accompany it;
    /// ToString returns the text alone.
    /// </summary>
    internal class ProductLoadError
    {
        /// <param name="isShowContact">false の場合、サポート先の表示を省略する</param>
        public ProductLoadError(string message, bool isShowContact)
        {
            Message = message;
            IsShowContact = isShowContact;
        }

        public string Message { get; private set; }
        public bool IsShowContact { get; private set; }
        public override string ToString()
        {
            return Message;
        }
    }
}
