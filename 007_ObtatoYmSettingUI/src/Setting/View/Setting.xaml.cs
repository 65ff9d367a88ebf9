/*
 * Hosts the settings window over SettingViewModel. The constructor makes the view model the
 * DataContext and copies the stored passwords into the two password boxes, which have no binding.
 * OK validates the proxy server names, copies the passwords back, runs the save command and closes
 * the window; Cancel closes without saving; Help and F1 open the help file. Each port text box
 * rejects any text that does not parse as a non-negative integer by restoring its last accepted
 * text. Exceptions in the button handlers are logged, not shown.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Obtato.YmUtil;
using Obtato.IxroTo;
using Obtato.IxroTo.Log;
using Obtato.IxroTo.BizLogic;
using Obtato.IxroTo.BizLogic.NetworkSettingDialog;
using Obtato.YmSettingUI.Properties;
using Obtato.YmSettingUI.Setting.ViewModel;

namespace Obtato.YmSettingUI.Setting.View
{
    /// <summary>
    /// Setting.xaml の相互作用ロジック
    /// </summary>
    public partial class Setting : Window
    {
        private static YmUtil.Logger logger = new YmUtil.Logger();

        private SettingViewModel _vm;

        // プロキシサーバポート入力欄の直前の入力値を入れるバッファHTTP
        private String previousHttpText = ""; 
        // プロキシサーバポート入力欄の直前の入力値を入れるバッファHTTPS
        private String previousHttpsText = ""; 

        /// <summary>
        /// ウィンドウのコンストラクタ
        /// </summary>
        public Setting()
        {
            InitializeComponent();

            _vm = new SettingViewModel();
            DataContext = _vm;
            // PasswordBox.Password is not a dependency property, so the passwords cannot be bound;
            // they are copied in here and back out in OKClick.
            PasswordHttp.Password = _vm.PasswordHttp;
            PasswordHttps.Password = _vm.PasswordHttps;

            // 起動直後にスプラッシュを閉じる
            this.Loaded +=
                delegate
                {
                    // スプラッシュ終了要求
                    SplashEventControl.RequestClose("Obtato.YmSetting.Splash");
                };
        }


        #region "エラー処理"

        /// <summary>
        /// エラーログを出力する
        /// </summary>
        /// <param name="mc">メンテナンスコード</param>
        /// <param name="ex">例外</param>
        private void WriteErrorLog(MaintenanceCode mc, Exception ex)
        {
            logger.Error(mc, "弥生 ネットワーク設定でエラーが発生しました。", ex);
        }
        #endregion

        #region "イベント処理"

        #region ボタンイベント

        // キャンセルボタン
        private void CancelClick(object sender, RoutedEventArgs e)
        {
                // Closing without running OKCommand discards every change, since the view model
                // writes to the registry only in DoOK.
                try
                {
					// ダイアログの終了
                    Close();
                }
                catch (Exception ex)
                {
                    // エラーログ
                    WriteErrorLog(
                        new MaintenanceCode(19302, 2),
                        ex);
                }
        }

        // OKボタン
        private void OKClick(object sender, RoutedEventArgs e)
        {
                // The order matters. Validation may return early and keep the dialog open, the
                // passwords have to be copied before the command saves, and Close runs only if the
                // save did not throw.
                try
                {
                    // プロキシサーバー名の入力が正しいか
                    if (!checkProxyServerName()) { return; }

                    _vm.PasswordHttp = PasswordHttp.Password;
                    _vm.PasswordHttps = PasswordHttps.Password;
                    _vm.OKCommand.Execute(null);
					// ダイアログの終了
                    Close();

                }
                catch (Exception ex)
                {
                    // エラーログ
                    WriteErrorLog(
                        new MaintenanceCode(19302, 1),
                        ex);
                }
        }

        // ヘルプボタン
        private void HelpClick(object sender, RoutedEventArgs e)
        {
                try
                {
                    // A failure that the help call reports is handled inside the view model; this
                    // catch only logs exceptions.
                    _vm.HelpCommand.Execute(null);
                }
                catch (Exception ex)
                {
                    // エラーログ
                    WriteErrorLog(
                        new MaintenanceCode(19302, 3),
                        ex);
                }
        }


        #endregion

        #region F1のキー押下イベント

        // ウィンドウ全般(とりあえず指示がなかったので、全部に)
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            // F1 anywhere in the window behaves like the Help button.
            if (e.Key == Key.F1)
            {
                this.HelpClick(this, new RoutedEventArgs());
            }
        }

        #endregion

        // プロキシサーバポート入力欄のイベント
        private void PortHttp_TextChanged(object sender, TextChangedEventArgs e)
        {
            // nullまたは空文字なら有効
            if (String.IsNullOrEmpty(((TextBox)sender).Text))
            {
                // An empty port is accepted and also becomes the fallback, so a later invalid
                // entry clears the box; DoOK may then fill in a default port.
                previousHttpText = "";
                return;
            }

            // 数値以外の入力なら一つ前の値を入力後の値として設定する
            int result = 0;
            // int.TryParse also accepts surrounding spaces and a sign, so " 80 " passes and is
            // trimmed below, while "-1" parses but fails the non-negative test. Example: with "80"
            // accepted, typing "a" gives "80a", which fails and is reset to "80".
            bool parsePortNumber = int.TryParse(((TextBox)sender).Text, out result);
            if (parsePortNumber && 0 <= result)
            {
                //前後のスペースを削除する
                string trimmedText = ((TextBox)sender).Text.Trim();
                // Assigning Text raises TextChanged again; the second pass sees trimmed or
                // restored text, which either parses or is empty, so it ends there.
                if (trimmedText != ((TextBox)sender).Text)
                {
                    ((TextBox)sender).Text = trimmedText;
                    ((TextBox)sender).SelectionStart = trimmedText.Length;
                }
                previousHttpText = ((TextBox)sender).Text;
            }
            else
            {
                ((TextBox)sender).Text = previousHttpText;
                ((TextBox)sender).SelectionStart = ((TextBox)sender).Text.Length; //カーソル位置を末尾に置く
            }
        }

        // プロキシサーバポート入力欄のイベント
        private void PortHttps_TextChanged(object sender, TextChangedEventArgs e)
        {
            // nullまたは空文字なら有効
            if (String.IsNullOrEmpty(((TextBox)sender).Text))
            {
                previousHttpsText = "";
                return;
            }

            // 数値以外の入力なら一つ前の値を入力後の値として設定する
            int result = 0;
            bool parsePortNumber = int.TryParse(((TextBox)sender).Text, out result);
            // Same rules as the HTTP handler, with its own fallback buffer, so the two boxes do
            // not share their last accepted text.
            if (parsePortNumber && 0 <= result)
            {
                //前後のスペースを削除する
                string trimmedText = ((TextBox)sender).Text.Trim();
                if (trimmedText != ((TextBox)sender).Text)
                {
                    ((TextBox)sender).Text = trimmedText;
                    ((TextBox)sender).SelectionStart = trimmedText.Length;
                }
                previousHttpsText = ((TextBox)sender).Text;
            }
            else
            {
                ((TextBox)sender).Text = previousHttpsText;
                ((TextBox)sender).SelectionStart = ((TextBox)sender).Text.Length; //カーソル位置を末尾に置く
            }
        }

        #endregion

        private bool checkProxyServerName()
        {

            // Server names are checked only in custom proxy mode; the other modes always pass.
            if (_vm != null && _vm.IsCustomProxy)
            {
                // The HTTP name is always required here, and the HTTPS name only when HTTPS has
                // its own settings. A false result makes OKClick return before anything is saved,
                // which leaves the dialog open for correction.
                if (string.IsNullOrEmpty(_vm.ProxyServerNameHttp))
                {
                    System.Windows.MessageBox.Show(
                        Properties.Resources.M002,
                        "弥生 ネットワーク設定",
                        MessageBoxButton.OK,
                        MessageBoxImage.Hand);
                    return false;
                }
                else if ((!_vm.IsSameHTTPS)
                         && (string.IsNullOrEmpty(_vm.ProxyServerNameHttps)))
                {
                    System.Windows.MessageBox.Show(
                        Properties.Resources.M003,
                        "弥生 ネットワーク設定",
                        MessageBoxButton.OK,
                        MessageBoxImage.Hand);
                    return false;
                }
            }

            return true;
        }
    }
}
