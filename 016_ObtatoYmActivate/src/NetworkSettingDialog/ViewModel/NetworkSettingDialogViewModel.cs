/*
 * Backs the network-settings window. On construction it loads the stored flags for one product ID
 * through NetworkSettingRegistry, then derives the read-only title and visibility flags from the
 * product ID prefix and the generation. The editable Boolean properties raise change notifications
 * only when their value actually changes. Two of them are coupled: turning off IsShowObtatoInfo
 * also turns off IsShowAll, and IsQuickNavigatorBasicMode is the inverse of
 * IsQuickNavigatorClassicalMode. OKCommand writes all six editable values back under the same
 * product ID, HelpCommand opens help from HelpParameter, and ConfigCommand starts a settings
 * executable beside this assembly.
 */
using System;
using System.IO;
using System.Reflection;
using Obtato.YmActivate.Mvvm;
using Obtato.YmActivate.NetworkSettingDialog.Model;
using Obtato.IxroTo.BizLogic.NetworkSettingDialog;
using Obtato.IxroTo.Log;
using Obtato.IxroTo.Win32;
using Obtato.YmUtil;
using Obtato.YmUtil.Toolkit;

namespace Obtato.YmActivate.NetworkSettingDialog.ViewModel
{
    /// <summary>
    /// ネットワーク設定ウィンドウを取り扱うビューモデルです。
    /// </summary>
    public sealed class NetworkSettingDialogViewModel : ViewModelBase
    {
        #region Const

        /// <summary>
        /// 画面表示名：クイックナビゲータ
        /// </summary>
        private const String _showNameQuickNavigator = "クイックナビゲータの設定";

        /// <summary>
        /// 画面表示名：お知らせ
        /// </summary>
        private const String _showNameAnnoucement = "お知らせの設定";

        /// <summary>
        /// 『しわけAI対応表示製品種別』印字名「Kaikei」
        /// </summary>
        private const String _showShiwakeAdvisorProduct = "Kaikei";

        /// <summary>
        /// 『お知らせ&広告対応表示製品種別』印字名「Seikyu」
        /// </summary>
        private const String _showAnnouncementProduct = "Seikyu";

        /// <summary>
        /// クイックナビゲータ時間指定下限値（秒）
        /// </summary>
        private const Int32 _minTimeOutSec = 2;

        /// <summary>
        /// クイックナビゲータ時間指定上限値（秒）
        /// </summary>
        private const Int32 _maxTimeOutSec = 120;

        #endregion

        #region Field

        /// <summary>
        /// 初期化時に取得した製品種別コード
        /// </summary>
        private String _productDetectID;

        /// <summary>
        /// 初期化時に取得した世代
        /// </summary>
        private UInt32 _productGeneration;

        /// <summary>
        /// ヘルプパラメーター
        /// </summary>
        private HelpParameter _helpParameter;

        /// <summary>
        /// タイトルに表示する画面名
        /// </summary>
        private String _quickNavigatorName;

        /// <summary>
        /// 常に最新の情報を表示のチェックボックスのIsChecked状態を保持するプロパティの実体
        /// </summary>
        private Boolean _isCenterAutoReload;

        /// <summary>
        /// 情報を表示のチェックボックスのIsChecked状態を保持するプロパティの実体
        /// </summary>
        private Boolean _isShowObtatoInfo;

        /// <summary>
        /// すべて表示のチェックボックスのIsChecked状態を保持するプロパティの実体
        /// </summary>
        private Boolean _isShowAll;

        /// <summary>
        /// よくある質問を表示のチェックボックスのIsChecked状態を保持するプロパティの実体
        /// </summary>
        private Boolean _isShowFaq;

        /// <summary>
        /// サポートセンター設定欄表示のための制御に使うプロパティの実体
        /// </summary>
        private Boolean _isShowCenter;

        /// <summary>
        /// クイックナビゲータ従来表示モードメニュー欄表示のための制御に使うプロパティの実体
        /// </summary>
        private Boolean _isShowQuickNavigatorClassicalMode;

        /// <summary>
        /// クイックナビゲータ従来表示モードのチェックボックスのIsChecked状態を保持するプロパティの実体
        /// </summary>
        private Boolean _quickNavigatorClassicalMode;

        /// <summary>
        /// しわけAIアドバイス対応表示時表示項目のための制御に使うプロパティの実体
        /// </summary>
        private Boolean _isShowShiwakeAdvisor;

        /// <summary>
        /// しわけAIアドバイスを使用しない表示モードのチェックボックスのIsChecked状態を保持するプロパティの実体
        /// </summary>
        private Boolean _shiwakeAdvisorMode;

        /// <summary>
        /// OKコマンドInstklance
        /// </summary>
        private RelayCommand _okCommand;

        /// <summary>
        /// ヘルプコマンドInstklance
        /// </summary>
        private RelayCommand _helpCommand;

        /// <summary>
        /// サポートセンター設定コマンドInstklance
        /// </summary>
        private RelayCommand _configCommand;

        #endregion

        #region Constructor

        /// <summary>
        /// 初期化時に取得した製品種別コードの設定とコマンドを初期化します。
        /// </summary>
        /// <param name="productDetectId">製品種別コード</param>
        /// <param name="productGeneration">世代（メジャーバージョン）</param>
        /// <param name="helpParameter">ヘルプパラメーター</param>
        /// <exception cref="System.ArgumentNullException">製品種別コードがNothingであること。</exception>
        public NetworkSettingDialogViewModel(String productDetectId, UInt32 productGeneration, HelpParameter helpParameter)
        {
            // In the designer the constructor stops here, leaving every field at its default:
            // commands null, flags false, name and help parameter null. Nothing is read from the
            // registry in that case.
            if (IsInDesignMode)
            {
                //デザイナ用処理。
                return;
            }

            // The product ID is required because SetRegistryValue passes it as the load key and
            // ExtractProductName calls StartsWith on it. The help parameter is required because
            // IsShowHelp and DoHelp dereference it.
            if (productDetectId == null)
            {
                throw new ArgumentNullException("productDetectId");
            }
            if (helpParameter == null)
            {
                throw new ArgumentNullException("helpParameter");
            }

            // The commands only capture lambdas here and read none of the fields below until
            // executed, so creating them before the fields are stored is harmless.
            InitializeCommands();

            _productDetectID = productDetectId;
            _productGeneration = productGeneration;
            _helpParameter = helpParameter;

            // The registry load must follow the assignment of _productDetectID, since that ID is
            // its key. Every derived flag after it also depends on the ID or generation stored
            // just above.
            SetRegistryValue();

            // 製品種別コードの取得
            // 取得に失敗した場合は「クイックナビゲータ」を設定
            SetNameQuickNavigator();

            // 製品種別コードの取得
            // 取得に失敗した場合は『しわけAIアドバイス対応時表示項目出力項目』を消去する
            SetShiwakeAdvisorVisibility();

            // 世代によりサポートセンター設定欄の表示を制御する
            SetCenterSettingVisibility();

            // クイックナビゲータ従来モードの制御を行う
            SetQuickNavigaterModeVisibility();
        }

        #endregion

        #region Method

        /// <summary>
        ///  初期化時にコマンドの実体を束縛します。
        /// </summary>
        private void InitializeCommands()
        {
            // Each command forwards to a private Do method. The view's click handlers reach DoOK,
            // DoHelp and DoConfig only through these command properties.
            _okCommand = new RelayCommand(() => { DoOK(); });
            _helpCommand = new RelayCommand(() => { DoHelp(); });
            _configCommand = new RelayCommand(() => { DoConfig(); });
        }

        /// <summary>
        /// レジストリから取得した値を箇所につめます。
        /// </summary>
        private void SetRegistryValue()
        {
            // A fresh NetworkSettingRegistry is loaded for this product ID and then discarded.
            // DoOK later creates a separate instance to save.
            var registry = new NetworkSettingRegistry();
            registry.Load(_productDetectID);
            // Values go through the public setters rather than the fields, so each one that
            // differs from the initial false raises its change notification.
            IsCenterAutoReload = registry.IsCenterAutoReload;
            // IsShowObtatoInfo is set before IsShowAll, so the stored IsShowAll value is what
            // remains. Because the field starts false, loading false changes nothing and never
            // triggers the clearing of IsShowAll.
            IsShowObtatoInfo = registry.IsShowObtatoInfo;
            IsShowAll = registry.IsShowAllInfo;
            IsShowFAQ = registry.IsShowFAQ;
            ShiwakeAdvisorMode = registry.IsShiwakeAdvisorMode;
            // This setter also raises IsQuickNavigatorBasicMode, so both mode bindings reflect the
            // loaded value.
            IsQuickNavigatorClassicalMode = registry.IsQuickNavigatorClassicalMode;
        }

        /// <summary>
        /// クイックナビゲータ名のプロパティを取得します。
        /// </summary>
        public String QuickNavigatorName
        {
            // Read-only and never notified. The name is fixed once by SetNameQuickNavigator in the
            // constructor, before the view assigns the DataContext.
            get { return _quickNavigatorName; }
        }

        /// <summary>
        /// 常に最新の情報を表示プロパティを取得、設定します。
        /// </summary>
        public Boolean IsCenterAutoReload
        {
            get { return _isCenterAutoReload; }
            set
            {
                // The equality guard keeps a repeated assignment of the same value, such as a
                // binding writing back what it just read, from raising PropertyChanged again. The
                // other editable properties use the same pattern.
                if (_isCenterAutoReload != value)
                {
                    _isCenterAutoReload = value;
                    OnPropertyChanged("IsCenterAutoReload");
                }
            }
        }

        /// <summary>
        /// 情報を表示プロパティを取得、設定します。
        /// </summary>
        public Boolean IsShowObtatoInfo
        {
            get { return _isShowObtatoInfo; }
            set
            {
                if (_isShowObtatoInfo != value)
                {
                    _isShowObtatoInfo = value;
                    OnPropertyChanged("IsShowObtatoInfo");

                    // Unchecking the info option also clears IsShowAll through its setter, which
                    // notifies too. Example: with both true, setting IsShowObtatoInfo to false
                    // leaves both false. Checking it again leaves IsShowAll false until it is set
                    // separately.
                    if (!value) { IsShowAll = value; }
                }
            }
        }

        /// <summary>
        /// すべて表示プロパティを取得、設定します。
        /// </summary>
        public Boolean IsShowAll
        {
            get { return _isShowAll; }
            set
            {
                if (_isShowAll != value)
                {
                    _isShowAll = value;
                    OnPropertyChanged("IsShowAll");
                }
            }
        }

        /// <summary>
        /// よくある質問を表示プロパティを設定します。
        /// </summary>
        public Boolean IsShowFAQ
        {
            get { return _isShowFaq; }
            set
            {
                if (_isShowFaq != value)
                {
                    _isShowFaq = value;
                    OnPropertyChanged("IsShowFAQ");
                }
            }
        }

        /// <summary>
        /// しわけAIアドバイスを使用しない表示モードプロパティを取得、設定します。
        /// </summary>
        public Boolean ShiwakeAdvisorMode
        {
            get { return _shiwakeAdvisorMode; }
            set
            {
                if (_shiwakeAdvisorMode != value)
                {
                    _shiwakeAdvisorMode = value;
                    OnPropertyChanged("ShiwakeAdvisorMode");
                }
            }
        }

        /// <summary>
        /// しわけAI対応表示時表示項目プロパティを取得します。
        /// </summary>
        public Boolean IsShowShiwakeAdvisor
        {
            // Fixed at construction. It is true only when ExtractProductName returns
            // _showShiwakeAdvisorProduct, and false for the announcement prefix or an unmatched
            // ID.
            get { return _isShowShiwakeAdvisor; }
        }

        /// <summary>
        /// サポートセンター時表示項目プロパティを取得します。
        /// </summary>
        public Boolean IsShowCenter
        {
            // Fixed at construction by SetCenterSettingVisibility: true for any generation from 0
            // to 13.
            get { return _isShowCenter; }
        }

        /// <summary>
        /// クイックナビゲータ従来表示モード時表示項目プロパティを取得します。
        /// </summary>
        public Boolean IsShowQuickNavigatorClassicalMode
        {
            // Fixed at construction: true only for generation 14 when the product is not the
            // announcement product.
            get { return _isShowQuickNavigatorClassicalMode; }
        }


        /// <summary>
        /// クイックナビゲータ従来表示モードプロパティを取得、設定します。
        /// </summary>
        public Boolean IsQuickNavigatorClassicalMode
        {
            get { return _quickNavigatorClassicalMode; }
            set
            {
                if (_quickNavigatorClassicalMode != value)
                {
                    _quickNavigatorClassicalMode = value;
                    OnPropertyChanged("IsQuickNavigatorClassicalMode");
                    // Both names are raised because IsQuickNavigatorBasicMode is computed from the
                    // same field, so a binding to either one sees the change.
                    OnPropertyChanged("IsQuickNavigatorBasicMode");
                }
            }
        }

        /// <summary>
        /// クイックナビゲータ新標準表示モードプロパティを取得、設定します。
        /// 設定はIsQuickNavigatorClassicalModeを加工したもの
        /// </summary>
        public Boolean IsQuickNavigatorBasicMode
        {
            // Has no field of its own and reads the negation of _quickNavigatorClassicalMode.
            // Example: if classical is true and Basic is set to true, classical becomes false and
            // both properties notify.
            get { return !_quickNavigatorClassicalMode; }
            set
            {
                // The guard compares against the negated field, so assigning Basic its current
                // value does nothing.
                if (!_quickNavigatorClassicalMode != value)
                {
                    _quickNavigatorClassicalMode = !value;
                    OnPropertyChanged("IsQuickNavigatorClassicalMode");
                    OnPropertyChanged("IsQuickNavigatorBasicMode");
                }
            }
        }

        /// <summary>
        /// OKコマンドプロパティを取得します。
        /// </summary>
        public RelayCommand OKCommand
        {
            get { return _okCommand; }
        }

        /// <summary>
        /// OKクリック時の処理を行います。
        /// </summary>
        private void DoOK()
        {
            //入力された値でレジストリに書き込む
            var registry = new NetworkSettingRegistry();

            //内容を更新する
            registry.IsCenterAutoReload = IsCenterAutoReload;
            // All six editable values are copied unconditionally onto a new registry object,
            // whatever the visibility flags say. Save therefore writes the window's full current
            // state under the same product ID used for loading.
            registry.IsShowObtatoInfo = IsShowObtatoInfo;
            registry.IsShowAllInfo = IsShowAll;
            registry.IsShowFAQ = IsShowFAQ;
            registry.IsQuickNavigatorClassicalMode = IsQuickNavigatorClassicalMode;
            registry.IsShiwakeAdvisorMode = ShiwakeAdvisorMode;

            //保存
            registry.Save(_productDetectID);
        }


        /// <summary>
        /// ヘルプコマンドプロパティを取得します。
        /// </summary>
        public RelayCommand HelpCommand
        {
            get { return _helpCommand; }
        }

        /// <summary>
        /// ヘルプクリック時の処理です。
        /// </summary>
        private void DoHelp()
        {
            //▼ヘルプ表示
            HtmlHelpInterop.HtmlHelp_HelpContext(0, _helpParameter.HelpPath, _helpParameter.ContextId);
        }

        /// <summary>
        /// ヘルプ表示、非表示フラグプロパティを取得します。
        /// </summary>
        public Boolean IsShowHelp
        {
            // Help counts as available whenever HelpPath is neither null nor empty. ContextId is
            // not checked. The view reads this flag to decide whether F1 does anything.
            get
            {
                //ヘルプページの情報が無い場合
                if (String.IsNullOrEmpty(_helpParameter.HelpPath))
                {
                    //▼非表示を返す
                    return false;
                }

                //▼表示を返す
                return true;
            }
        }

        /// <summary>
        /// ネットワーク設定ツールを開くプロパティを取得します。
        /// </summary>
        public RelayCommand ConfigCommand
        {
            get { return _configCommand; }
        }

        /// <summary>
        /// ネットワーク設定ツールを開くクリック時の処理を行います。
        /// </summary>
        private void DoConfig()
        {
            //YmSettingUIの存在しているパスを取得する
            string link = Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName;
            // GetDirectoryName strips the file name from the first module's full path, and Combine
            // appends the executable name. The settings program is therefore expected in the same
            // folder as this assembly.
            var path = Path.GetDirectoryName(link);
            Launcher.Start(Path.Combine(path, "YmSettingUI.exe"));
        }

        /// <summary>
        /// 製品種別コードを取得する。
        /// </summary>
        /// <returns>該当する製品種別の印字名。該当しない場合はnull。</returns>
        private String ExtractProductName()
        {
            // Stays null when the ID starts with neither prefix. SetNameQuickNavigator gives the
            // announcement title only for the announcement result, so both null and the shiwake
            // result get the quick-navigator title.
            String target = null;

            // The announcement prefix is tested first, using StartsWith with a single string
            // argument, which compares culture-sensitively. An ID beginning with the
            // _showAnnouncementProduct text returns that constant, one beginning with the
            // _showShiwakeAdvisorProduct text returns the other, and anything else returns null.
            if (_productDetectID.StartsWith(_showAnnouncementProduct))
            {
                target = _showAnnouncementProduct;
            }
            else if (_productDetectID.StartsWith(_showShiwakeAdvisorProduct))
            {
                target = _showShiwakeAdvisorProduct;
            }

            // 製品種別コードを返す
            return target;
        }

        /// <summary>
        /// 製品種別コードを取得し、クイックナビゲータ名を設定します。
        /// 取得できなかった場合は、既定のクイックナビゲータ名を設定します。
        /// </summary>
        private void SetNameQuickNavigator()
        {
            // お知らせ対応製品か
            if (ExtractProductName() == _showAnnouncementProduct)
            {
                // 表示名　お知らせ
                _quickNavigatorName = _showNameAnnoucement;
            }
            else
            {
                // 表示名　クイックナビゲータ
                _quickNavigatorName = _showNameQuickNavigator;
            }
        }

        /// <summary>
        /// 製品種別コードを取得し、しわけAI対応表示制御プロパティを設定します。
        /// 取得できなかった場合は、製品対応外とみなし対応項目を非表示とします。
        /// </summary>
        private void SetShiwakeAdvisorVisibility()
        {
            // しわけAI対応製品か
            if (ExtractProductName() == _showShiwakeAdvisorProduct)
            {
                // Callers compare the result with ==, which compares string content. A null result
                // simply fails the comparison and falls to the false branch.
                _isShowShiwakeAdvisor = true;
            }
            else
            {
                _isShowShiwakeAdvisor = false;
            }
        }

        /// <summary>
        /// サポートセンター設定欄の表示制御プロパティを設定する。
        /// 世代が13以前の場合のみ表示する。
        /// </summary>
        private void SetCenterSettingVisibility()
        {
            // 世代が13以前なら表示、それ以外は非表示にする
            if (_productGeneration <= 13)
            {
                // The generation is unsigned, so every value from 0 to 13 shows the center
                // settings. For example, 13 gives true and 14 gives false.
                _isShowCenter = true;
            }
            else
            {
                _isShowCenter = false;
            }
        }

        /// <summary>
        /// クイックナビゲータ機能領域（従来標準表示対応）制御プロパティを設定する。
        /// 世代14のお知らせ対応製品以外の場合のみ表示する。
        /// </summary>
        private void SetQuickNavigaterModeVisibility()
        {
            // Both conditions must hold. Generation 15 gives false for any product, and generation
            // 14 with the announcement prefix also gives false. Generation 14 with the shiwake
            // prefix or an unmatched ID gives true.
            if ((_productGeneration == 14) && (ExtractProductName() != _showAnnouncementProduct))
            {
                _isShowQuickNavigatorClassicalMode = true;
            }
            else
            {
                _isShowQuickNavigatorClassicalMode = false;
            }
        }

        #endregion
    }
}
