/*
 * Backs the settings window with bindable state. The constructor reads every value from a
 * network-settings registry object. The property setters keep the three proxy modes exclusive and
 * recompute which custom-proxy fields are enabled, and DoOK writes all values back in a single
 * save. Setters raise PropertyChanged only when the value actually changes, which stops the
 * mutually updating proxy setters from looping. A timeout loaded from the registry is snapped onto
 * a fixed candidate list, so the combo box always has a matching item.
 */
using System;
using System.Reflection;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows;

using Obtato.YmUtil;
using Obtato.IxroTo.BizLogic.NetworkSettingDialog;
using Obtato.IxroTo.MVVM;
using Obtato.IxroTo.Win32;
using Obtato.IxroTo.Log;
using Obtato.YmSettingUI.Properties;


namespace Obtato.YmSettingUI.Setting.ViewModel
{
    /// <summary>
    /// Used as the window's DataContext; the window copies the two passwords in and out itself,
    /// because its password boxes are not bound.
    /// </summary>
    class SettingViewModel : ViewModelBase
    {
        private static YmUtil.Logger logger = new YmUtil.Logger();

        #region member variables

        /// <summary>
        /// Bounds for the timeout in seconds. They are also the first and last candidates, which is
        /// what lets CutOutTime always find a match.
        /// </summary>
        private const int _minTimeOutSec = 2;
        private const int _maxTimeOutSec = 120;

        // 「契約元サーバに接続可能かどうかを定期的に調べる
        private bool _isUpdateAutoMode;

        // オンラインミドルを連動させるかどうか
        private bool _isOnlineModuleExec;

        // 「契約元サーバの応答を待つ時間」
        private int _timeOutSec;

        // 「プロキシを使用しない」
        private bool _isNonProxy;
        // 「契約元サーバの応答を待つ時間」の候補
        private int[] _timeOutSecCandidates = new int[]{
            _minTimeOutSec,
            5,
            10,
            30,
            60,
            90,
            _maxTimeOutSec};

        // 「Windows のプロキシを使用する」
        private bool _isWindowsProxy;

        // 「カスタムプロキシを使用する」
        private bool _isCustomProxy;

        #region カスタムプロキシのHTTP

        private string _proxyServerNameHttp;
        private string _proxyServerPortHttp;

        private bool _isAuthHttp; // 認証を使用する

        private string _userNameHttp;
        /// <summary>
        /// Plain strings: the window fills its password boxes from these when it opens and writes
        /// them back just before OK saves.
        /// </summary>
        private string _passwordHttp;

        #endregion

        #region カスタムプロキシのHTTPS

        private string _proxyServerNameHttps;
        private string _proxyServerPortHttps;

        private bool _isAuthHttps; // 認証を使用する

        private string _userNameHttps;
        private string _passwordHttps;

        //「[HTTP] タブのプロクシ情報を HTTPS 通信にも使用する」
        private bool _isSameHTTPS;

        #endregion

        // 「Expect : 100-continue ヘッダーの送信を行う」
        private bool _isExpect100Continue;

        #region チェックボックスのEnableフラグ

        // カスタムプロキシのHTTP側サーバ名とポート番号テキストボックスと同文字のラベルのEnableフラグ
        private bool _isHttpEnable;

        // カスタムプロキシのHTTP側ユーザー名テキストボックスとパスワードボックスと同文字のラベルのEnableフラグ
        private bool _isAuthEnableHttp;

        // カスタムプロキシのHTTPS側サーバ名とポート番号テキストボックスと同文字のラベルのEnableフラグ
        private bool _isHttpsEnable;

        // カスタムプロキシのHTTPS側ユーザー名とパスワードテキストボックスと同文字のラベルのEnableフラグ
        private bool _isAuthEnableHttps;

        #endregion

        #region commands

        // OKボタン
        private RelayCommand _okCommand;
        // ヘルプボタン
        private RelayCommand _helpCommand;

        #endregion

        #endregion

        #region constructor

        // コンストラクタ
        public SettingViewModel()
        {
            // デザイナーモードの場合は処理を終了
            if (this.IsInDesignMode)
            {
                // In the designer no commands are created and the registry is not read, so
                // OKCommand and HelpCommand stay null there.
                return;
            }

            // commandの初期化
            InitializeCommands();

            // レジストリから値をセットする
            SetRegistryValue();
        }

        // コマンド構築
        private void InitializeCommands()
        {
            // OKボタン
            _okCommand = new RelayCommand(() => DoOK());
            // ヘルプボタン
            _helpCommand = new RelayCommand(() => DoHelp());
       }

        #endregion


        #region initialize

        // レジストリから値をセットする
        private void SetRegistryValue()
        {
            // This instance is only used for loading; DoOK creates a separate one for saving.
            IxroTo.BizLogic.NetworkSettingDialog.NetworkSettingRegistry registry =
                new IxroTo.BizLogic.NetworkSettingDialog.NetworkSettingRegistry();

            // Has to run before any property is read, because every assignment below copies what
            // this load fills in.
            registry.NetworkConfigLoad();

            // 「契約元サーバに接続可能かどうかを定期的に調べる」
            IsUpdateAutoMode      = registry.IsUpdateAutoMode;

            // オンラインミドルを連動させるか
            IsOnlineModuleExec    = registry.IsOnlineModuleExec;

            // 「契約元サーバの応答を待つ時間」
            TimeOutSec            = CutOutTime(registry.TimeOutSec);

            #region カスタムプロキシのHTTP

            // Server values and credentials are copied whatever proxy mode is stored, so switching
            // to custom proxy later shows the last saved entries.
            ProxyServerNameHttp   = registry.ProxyServerNameHttp;
            ProxyServerPortHttp   = registry.ProxyServerPortHttp;
            // Setting IsAuthHttp also sets IsAuthEnableHttp; the proxy-mode block at the end then
            // clears that flag again for non-custom modes.
            IsAuthHttp            = registry.IsProxyServerAuthHttp;
            UserNameHttp          = registry.ProxyServerUserIdHttp;
            PasswordHttp          = registry.ProxyServerPasswordHttp;

            #endregion

            #region カスタムプロキシのHTTPS

            ProxyServerNameHttps  = registry.ProxyServerNameHttps;
            ProxyServerPortHttps  = registry.ProxyServerPortHttps;
            IsAuthHttps           = registry.IsProxyServerAuthHttps;
            UserNameHttps         = registry.ProxyServerUserIdHttps;
            PasswordHttps         = registry.ProxyServerPasswordHttps;

            //「[HTTP] タブのプロクシ情報を HTTPS 通信にも使用する」
            IsSameHTTPS          = registry.IsHttpsSettingSameHttpSetting;

            #endregion

            // Expect : 100-continue ヘッダーの送信を行う」
            IsExpect100Continue  = registry.IsSendExpect100Continue;


            // プロキシの設定
            if (registry.ProxyServerSetting == ProxyServerSetting.NonProxy)
            {
                // プロキシを使用しない
                IsNonProxy        = true;
                // These two flags start out false and the IsNonProxy setter has already cleared
                // them along with every custom-proxy enable flag, so these lines change nothing.
                IsWindowsProxy    = false;
                IsCustomProxy     = false;
            }
            else if (registry.ProxyServerSetting == ProxyServerSetting.CustomProxy)
            {
                // カスタムプロキシ
                IsNonProxy        = false;
                // The proxy mode is applied after the auth and same-as-HTTP values because the
                // IsCustomProxy setter reads IsAuthHttp, IsAuthHttps and IsSameHTTPS to decide
                // which fields to enable.
                IsWindowsProxy    = false;
                IsCustomProxy     = true;

            }
            else
            {
                // Windowsのプロキシサーバ経由
                IsNonProxy        = false;
                // Any stored mode other than NonProxy or CustomProxy ends up here as the Windows
                // proxy.
                IsWindowsProxy    = true;
                IsCustomProxy     = false;
            }
        }

        #endregion

        #region バインド変数

        public bool IsUpdateAutoMode
        {
            get { return _isUpdateAutoMode; }
            set
            {
                // Like every setter here, this change test stops a repeated assignment from
                // raising PropertyChanged or re-running side effects.
                if (_isUpdateAutoMode != value)
                {
                    _isUpdateAutoMode = value;
                    OnPropertyChanged("IsUpdateAutoMode");

                    // 「契約元サーバに接続可能かどうかを定期的に調べる」のチェックがされていない場合は「オンラインミドルを連動させる」もチェックしない
                    if (value == false)
                    {
                        // Unchecking periodic checks also clears the middleware link, and the
                        // window disables that checkbox through its binding. Checking periodic
                        // checks again does not restore the earlier link value.
                        IsOnlineModuleExec = value;
                    }
                }
            }
        }

        public bool IsOnlineModuleExec
        {
            get { return _isOnlineModuleExec; }
            set
            {
                if (_isOnlineModuleExec != value)
                {
                    _isOnlineModuleExec = value;
                    OnPropertyChanged("IsOnlineModuleExec");
                }
            }
        }

        /// <summary>
        /// Bound to the combo box's SelectedItem; a value loaded from the registry arrives already
        /// snapped by CutOutTime, so it equals one of TimeOutSecCandidates.
        /// </summary>
        public int TimeOutSec
        {
            get { return _timeOutSec; }
            set
            {
                if (_timeOutSec != value)
                {
                    _timeOutSec = value;
                    OnPropertyChanged("TimeOutSec");
                }
            }
        }

        public bool IsNonProxy
        {
            get { return _isNonProxy; }
            set
            {
                if (_isNonProxy != value)
                {
                    _isNonProxy = value;
                    OnPropertyChanged("IsNonProxy");

                    // Selecting no proxy unchecks the other two modes and disables every
                    // custom-proxy field. Clearing this flag does nothing by itself, because the
                    // newly selected mode's setter does that work.
                    if (_isNonProxy == true)
                    {
                        IsWindowsProxy = false;     // Windowsプロキシを使用しない（WindowsPorxyのraidoboxのチェックを外すために）
                        IsCustomProxy = false;      // カスタムプロキシを使用しない（CostumPorxyのraidoboxのチェックを外すために）
                        IsHttpEnable = false;       // HTTP欄に入力させない（入力できる状態かどうか）
                        IsHttpsEnable = false;      // HTTPS欄に入力させない（入力できる状態かどうか）
                        IsAuthEnableHttp = false;   // HTTP欄の認証の使用を許可しない（入力できる状態かどうか）
                        IsAuthEnableHttps = false;  // HTTPS欄の認証の使用を許可しない（入力できる状態かどうか）
                    }
                }
            }
        }

        public bool IsWindowsProxy
        {
            get { return _isWindowsProxy; }
            set
            {
                if (_isWindowsProxy != value)
                {
                    _isWindowsProxy = value;
                    OnPropertyChanged("IsWindowsProxy");

                    // The Windows proxy uses none of the custom fields, so, as in the no-proxy
                    // case, all four enable flags are cleared.
                    if (_isWindowsProxy == true)
                    {
                        IsCustomProxy = false;      // カスタムプロキシを使用しない（CostumPorxyのraidoboxのチェックを外すために）
                        IsNonProxy = false;         // プロキシサーバを使用する（NonPorxyのraidoboxのチェックを外すために）
                        IsHttpEnable = false;       // HTTP欄に入力させない（入力できる状態かどうか）
                        IsHttpsEnable = false;      // HTTPS欄に入力させない（入力できる状態かどうか）
                        IsAuthEnableHttp = false;   // HTTP欄の認証の使用を許可しない（入力できる状態かどうか）
                        IsAuthEnableHttps = false;  // HTTPS欄の認証の使用を許可しない（入力できる状態かどうか）
                    }
                }
            }
        }

        public bool IsCustomProxy
        {
            get { return _isCustomProxy; }
            set
            {
                if (_isCustomProxy != value)
                {
                    _isCustomProxy = value;
                    OnPropertyChanged("IsCustomProxy");

                    // Enables the HTTP server fields, and the HTTP credentials only when HTTP auth
                    // is on. HTTPS depends on IsSameHTTPS. Example: HTTP auth on with IsSameHTTPS
                    // true gives IsHttpEnable and IsAuthEnableHttp true, and IsHttpsEnable and
                    // IsAuthEnableHttps false.
                    if (_isCustomProxy == true)
                    {
                        IsWindowsProxy = false;     // Windowsプロキシを使用しない（WindowsPorxyのraidoboxのチェックを外すために）
                        IsNonProxy = false;         // プロキシサーバを使用する（NonPorxyのraidoboxのチェックを外すために）
                        IsHttpEnable = true;        // HTTP欄に入力できるようにする（入力できる状態かどうか）
                        if (IsAuthHttp == true)     // H!TTP欄の認証がチェックされていたら
                            IsAuthEnableHttp = true;    // H!TTP欄の認証の使用を許可する（入力できる状態かどうか）
                        else                        // チェックされていなかったら
                            IsAuthEnableHttp = false;   // H!TTP欄の認証の使用を許可しない（入力できる状態かどうか）

                        if (IsSameHTTPS == false)    // HTTPS欄と[HTTP]タブ欄のプロキシ情報を同じにするのチェックがされていなかったら
                        {
                            IsHttpsEnable = true;   // HTTPS欄に入力できるようにする（入力できる状態かどうか）
                            if (IsAuthHttps == true) // HTTPS欄の認証がチェックされていたら
                                IsAuthEnableHttps = true; // HTTPS欄の認証の使用を許可する（入力できる状態かどうか）
                        }
                        else                         // HTTPS欄と[HTTP]タブ欄のプロキシ情報を同じにするのチェックが付いていたら
                        {
                            IsHttpsEnable = false;      // HTTPS欄に入力させない（入力できる状態かどうか）
                            IsAuthEnableHttps = false;  // HTTPS欄の認証の使用を許可しない（入力できる状態かどうか）
                        }
                    }
                }
            }
        }

        public string ProxyServerNameHttp
        {
            get { return _proxyServerNameHttp; }
            set
            {
                if (_proxyServerNameHttp != value)
                {
                    _proxyServerNameHttp = value;
                    OnPropertyChanged("ProxyServerNameHttp");
                }
            }
        }

        public string ProxyServerPortHttp
        {
            get { return _proxyServerPortHttp; }
            set
            {
                if (_proxyServerPortHttp != value)
                {
                    _proxyServerPortHttp = value;
                    OnPropertyChanged("ProxyServerPortHttp");
                }
            }
        }

        public bool IsAuthHttp
        {
            get { return _isAuthHttp; }
            set
            {
                if (_isAuthHttp != value)
                {
                    _isAuthHttp = value;
                    OnPropertyChanged("IsAuthHttp");

                    // The HTTP credential fields follow the auth checkbox directly; the window
                    // makes that checkbox usable only while IsHttpEnable is true.
                    IsAuthEnableHttp = _isAuthHttp;
                }
            }
        }

        public string UserNameHttp
        {
            get { return _userNameHttp; }
            set
            {
                if (_userNameHttp != value)
                {
                    _userNameHttp = value;
                    OnPropertyChanged("UserNameHttp");
                }
            }
        }

        public string PasswordHttp
        {
            get { return _passwordHttp; }
            set
            {
                if (_passwordHttp != value)
                {
                    _passwordHttp = value;
                    OnPropertyChanged("PasswordHttp");
                }
            }
        }

        public string ProxyServerNameHttps
        {
            get { return _proxyServerNameHttps; }
            set
            {
                if (_proxyServerNameHttps != value)
                {
                    _proxyServerNameHttps = value;
                    OnPropertyChanged("ProxyServerNameHttps");
                }
            }
        }

        public string ProxyServerPortHttps
        {
            get { return _proxyServerPortHttps; }
            set
            {
                if (_proxyServerPortHttps != value)
                {
                    _proxyServerPortHttps = value;
                    OnPropertyChanged("ProxyServerPortHttps");
                }
            }
        }

        public bool IsAuthHttps
        {
            get { return _isAuthHttps; }
            set
            {
                if (_isAuthHttps != value)
                {
                    _isAuthHttps = value;
                    OnPropertyChanged("IsAuthHttps");

                    // Mirrors IsAuthHttps into the HTTPS credential enable flag, the same way
                    // IsAuthHttp does for HTTP.
                    IsAuthEnableHttps = _isAuthHttps;
                }
            }
        }

        public string UserNameHttps
        {
            get { return _userNameHttps; }
            set
            {
                if (_userNameHttps != value)
                {
                    _userNameHttps = value;
                    OnPropertyChanged("UserNameHttps");
                }
            }
        }

        public string PasswordHttps
        {
            get { return _passwordHttps; }
            set
            {
                if (_passwordHttps != value)
                {
                    _passwordHttps = value;
                    OnPropertyChanged("PasswordHttps");
                }
            }
        }

        public bool IsSameHTTPS
        {
            get { return _isSameHTTPS; }
            set
            {
                if (_isSameHTTPS != value)
                {
                    _isSameHTTPS = value;
                    OnPropertyChanged("IsSameHTTPS");

                    // Toggling the shared-settings checkbox recomputes the enable flags in the
                    // same way as the IsCustomProxy setter; the window enables this checkbox only
                    // in custom-proxy mode.
                    IsHttpEnable = true;        // HTTP欄に入力できるようにする（入力できる状態かどうか）
                    if (IsAuthHttp == true)     // H!TTP欄の認証がチェックされていたら
                        IsAuthEnableHttp = true;    // H!TTP欄の認証の使用を許可する（入力できる状態かどうか）
                    else                        // チェックされていなかったら
                        IsAuthEnableHttp = false;   // H!TTP欄の認証の使用を許可しない（入力できる状態かどうか）

                    // When checked, HTTPS reuses the HTTP server and credentials, so its own
                    // fields are disabled. When unchecked, the HTTPS server fields are enabled,
                    // and its credentials too if HTTPS auth is on.
                    if (IsSameHTTPS == false)    // HTTPS欄と[HTTP]タブ欄のプロキシ情報を同じにするのチェックがされていなかったら
                    {
                        IsHttpsEnable = true;   // HTTPS欄に入力できるようにする（入力できる状態かどうか）
                        if (IsAuthHttps == true) // HTTPS欄の認証がチェックされていたら
                            IsAuthEnableHttps = true; // HTTPS欄の認証の使用を許可する（入力できる状態かどうか）
                    }
                    else                         // HTTPS欄と[HTTP]タブ欄のプロキシ情報を同じにするのチェックが付いていたら
                    {
                        IsHttpsEnable = false;      // HTTPS欄に入力させない（入力できる状態かどうか）
                        IsAuthEnableHttps = false;  // HTTPS欄の認証の使用を許可しない（入力できる状態かどうか）
                    }
                }
            }
        }

        public bool IsExpect100Continue
        {
            get { return _isExpect100Continue; }
            set
            {
                if (_isExpect100Continue != value)
                {
                    _isExpect100Continue = value;
                    OnPropertyChanged("IsExpect100Continue");
                }
            }
        }

        public bool IsHttpEnable
        {
            get { return _isHttpEnable; }
            set
            {
                if (_isHttpEnable != value)
                {
                    _isHttpEnable = value;
                    OnPropertyChanged("IsHttpEnable");
                }
            }
        }

        public bool IsAuthEnableHttp
        {
            get { return _isAuthEnableHttp; }
            set
            {
                if (_isAuthEnableHttp != value)
                {
                    _isAuthEnableHttp = value;
                    OnPropertyChanged("IsAuthEnableHttp");
                }
            }
        }

        public bool IsHttpsEnable
        {
            get { return _isHttpsEnable; }
            set
            {
                if (_isHttpsEnable != value)
                {
                    _isHttpsEnable = value;
                    OnPropertyChanged("IsHttpsEnable");
                }
            }
        }

        public bool IsAuthEnableHttps
        {
            get { return _isAuthEnableHttps; }
            set
            {
                if (_isAuthEnableHttps != value)
                {
                    _isAuthEnableHttps = value;
                    OnPropertyChanged("IsAuthEnableHttps");
                }
            }
        }

        // OKボタン
        public RelayCommand OKCommand
        {
            get
            {
                // Null in design mode, because the constructor skips InitializeCommands there.
                return _okCommand;
            }
        }

        // OKボタンの処理
        private void DoOK()
        {

            // Values go into a fresh registry object; nothing is persisted until NetworkConfigSave
            // at the end.
            IxroTo.BizLogic.NetworkSettingDialog.NetworkSettingRegistry registry =
                new IxroTo.BizLogic.NetworkSettingDialog.NetworkSettingRegistry();

            // プロキシの設定
            if (IsNonProxy == true)
            {
                // プロキシを使用しない
                registry.ProxyServerSetting = ProxyServerSetting.NonProxy; 
            }

            // The three mode checks run in order and a later one would win, but the setters keep
            // at most one mode true, so only one assignment takes effect.
            if (IsWindowsProxy == true)
            {
                // Windowsのプロキシを使用する
                registry.ProxyServerSetting = ProxyServerSetting.WindowsProxy;
            }

            if (IsCustomProxy == true)
            {
                // カスタムプロキシを使用する
                registry.ProxyServerSetting = ProxyServerSetting.CustomProxy;
            }

            // 「契約元サーバに接続可能かどうかを定期的に調べる」
            registry.IsUpdateAutoMode = IsUpdateAutoMode;

            // オンラインミドルを連動させるか
            registry.IsOnlineModuleExec       = IsOnlineModuleExec;

            // 契約元サーバの応答を待つ時間
            registry.TimeOutSec                   = TimeOutSec;

            #region カスタムプロキシのHTTP

            // Name and port are written as entered; the default below replaces only an empty port.
            registry.ProxyServerNameHttp          = ProxyServerNameHttp;
            registry.ProxyServerPortHttp          = ProxyServerPortHttp;

            // カスタムプロキシを使う場合
            if ((IsCustomProxy == true 
                && !String.IsNullOrEmpty(ProxyServerNameHttp)) 
                && String.IsNullOrEmpty(ProxyServerPortHttp))
            {
                // Example: custom proxy with a name entered and the port left blank saves port 80.
                // A blank name keeps the blank port, and in custom mode the window refuses OK in
                // that case anyway.
                registry.ProxyServerPortHttp = "80"; // HTTPデフォルトポート
            }

            // The auth flag and credentials are saved even when auth is off or no custom proxy is
            // used, so they reappear the next time the dialog loads.
            registry.IsProxyServerAuthHttp        = IsAuthHttp;
            registry.ProxyServerUserIdHttp        = UserNameHttp;
            registry.ProxyServerPasswordHttp      = PasswordHttp;

            #endregion

            #region カスタムプロキシのHTTPS

            registry.ProxyServerNameHttps         = ProxyServerNameHttps;
            registry.ProxyServerPortHttps         = ProxyServerPortHttps;

            // カスタムプロキシを使う場合
            if ((IsCustomProxy == true 
                && !String.IsNullOrEmpty(ProxyServerNameHttps)) 
                && (IsSameHTTPS == false 
                && String.IsNullOrEmpty(ProxyServerPortHttps)))
            {
                // HTTPS gets 443 only when custom proxy is on, an HTTPS name is entered, HTTPS
                // does not reuse the HTTP settings and its port is blank.
                registry.ProxyServerPortHttps = "443"; // HTTPSデフォルトポート
            }

            registry.IsProxyServerAuthHttps       = IsAuthHttps;
            registry.ProxyServerUserIdHttps       = UserNameHttps;
            registry.ProxyServerPasswordHttps     = PasswordHttps;

            //「[HTTP] タブのプロクシ情報を HTTPS 通信にも使用する」
            registry.IsHttpsSettingSameHttpSetting = IsSameHTTPS;

            #endregion

            // Expect : 100-continue ヘッダーの送信を行う」
            registry.IsSendExpect100Continue      = IsExpect100Continue;

            // Persists everything set above in one call. An exception propagates to the window's
            // OK handler, which logs it and leaves the dialog open.
            registry.NetworkConfigSave();
        }

        // ヘルプボタン
        public RelayCommand HelpCommand
        {
            get
            {
                return _helpCommand;
            }
        }

        // ヘルプボタンの処理
        private void DoHelp()
        {
            // The help file is looked up next to the executing assembly, not in the working
            // directory.
            string directoryPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

            // Opens the help file at a fixed context id; a return value of 0 is treated as
            // failure.
            int helpResult = HtmlHelpInterop.HtmlHelp_HelpContext(
                            0,
                            Path.Combine(directoryPath, "YmSetting.chm"),
                            7000000u);


            // On failure the user sees the not-found message and the failure is logged; nothing is
            // thrown.
            if (helpResult == 0)
            {
                System.Windows.MessageBox.Show(
                    Resources.M004,
                    "弥生 ネットワーク設定",
                    MessageBoxButton.OK,
                    MessageBoxImage.Hand);
                logger.Error(new MaintenanceCode(19304),
                    "弥生 ネットワーク設定のヘルプが見つかりませんでした。");
            }
        }

        /// <summary>
        /// Returns the same array instance every time; it is the combo box's item source.
        /// </summary>
        public int[] TimeOutSecCandidates
        {
            get { return _timeOutSecCandidates; }
        }

        // 入力したタイムアウト値を最小値以下 or 最大値以上に納める（入れ替える）
        private int CutOutTime(int time)
        {
            // Out-of-range values are clamped first: 0 becomes 2 and 300 becomes 120.
            if (_minTimeOutSec > time)
            {
                return _minTimeOutSec;
            }
            else if (_maxTimeOutSec < time)
            {
                return _maxTimeOutSec;
            }

            // Otherwise the first candidate not below the value is returned, which rounds up: 7
            // becomes 10, 30 stays 30 and 61 becomes 90. Because 120 is the last candidate, any
            // in-range value finds a match here.
            foreach (int _setTime in _timeOutSecCandidates)
            {
                if ((time - _setTime) <= 0)
                {
                    return _setTime;
                }
            }

            return time;
        }

        #endregion
    }
}
