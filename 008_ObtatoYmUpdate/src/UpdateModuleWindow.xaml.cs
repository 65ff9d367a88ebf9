/*
 * Code-behind for the module update window. It shows a shield icon on Windows NT 6.0 or later,
 * lets the user drag the window by its header and passes update and cancel actions to the
 * UpdateModuleViewModel set as DataContext. On the first Loaded event it gives focus to the update
 * button and registers with the Messenger so a HideWindowMessage hides it. The installed-module
 * and display-list dialogs share the same DataContext and open modally behind a lightbox overlay.
 * Closing the window, including through the cancel button, disposes the shield icon and asks the
 * view model to cancel the update.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;
using System.Windows.Threading;

using Obtato.IxroTo;
using Obtato.IxroTo.Controls;
using Obtato.YmUpdate;
using Obtato.YmUpdate.Controls;
using Obtato.YmUpdate.Mvvm;
using Obtato.YmUtil;
using Obtato.YmWorkflow.ProcessInterface;

using Obtato.IxroTo.Log;

namespace Obtato.YmUpdate
{
    /// <summary>
    /// UpdateModuleWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class UpdateModuleWindow : Window
    {
        private static readonly Obtato.YmUtil.Logger log = new Obtato.YmUtil.Logger();

        private bool isLoaded = false;
        /// <summary>
        /// Stays null when the OS check fails, which is why Window_Closed tests it before
        /// disposing.
        /// </summary>
        private Obtato.YmUpdate.Controls.ShieldIcon shield;
        
        public UpdateModuleWindow()
        {
            InitializeComponent();
            // Runs after InitializeComponent because it uses the named elements shieldImage and
            // header.
            Initialize();
        }

        /// <summary>アプリケーションのバグに起因する致命的なエラーをロギングしてエラーメッセージを表示するメソッド</summary>
        /// <param name="ex">発生した例外</param>
        private static void ShowFatalLogAndErrorMessage(Exception ex)
        {
            // Logs with maintenance code 30000, then shows the user a fixed error text under the
            // application caption.
            log.Fatal(new MaintenanceCode(30000), "システムエラーが発生しました。", ex);

            var sb = new StringBuilder();
            sb.AppendLine("不明なエラーが発生したため、オンラインアップデートを中止します。");
            sb.Append("しばらく時間をおいてからオンラインアップデートを行ってください。");
            sb.Append("再度同じエラーが出た場合は、カスタマーセンターにご連絡ください。");

            CCMessageBox.Show(sb.ToString(), Properties.Resources.AppCaption, MessageBoxImage.Error);
        }

        private void Initialize()
        {
            // Windows Vista以降の場合のみシールドアイコンを表示させる
            var osInfo = Environment.OSVersion;
            // Needs both NT platform and version 6.0 or higher: for example, 10.0 passes and 5.1
            // does not.
            if (osInfo.Platform == PlatformID.Win32NT && osInfo.Version >= new System.Version(6, 0))
            {
                shield = new Controls.ShieldIcon();
                shieldImage.Source = shield.ToBitmapSource();
            }

            // DragMove works only while the left button is down, and this event fires at that
            // moment.
            header.PreviewMouseLeftButtonDown += (a, e) => { DragMove(); };
        }

        /// <summary>ウィンドウを隠す</summary>
        /// <param name="msg">送信されたメッセージ</param>
        private void HideWindow(HideWindowMessage msg)
        {
            // Hide does not raise Closed, so hiding does not trigger the cancel request in
            // Window_Closed.
            this.Hide();
        }
        #region イベントハンドラ

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The Loaded event can fire more than once, so this guard keeps the Messenger
            // registration from being repeated.
            if (!isLoaded)
            {
                Topmost = false;
                this.Activate(); // アップデートモジュール画面が後ろに下がらないようにする
                Keyboard.Focus(updateButton); //更新ボタンにフォーカスを設定(エンターで更新できるように)

                // ウィンドウを隠す要求を受け取れるように登録する
                Obtato.YmUpdate.Mvvm.Messenger.Default.Register<Obtato.YmUpdate.Mvvm.HideWindowMessage>(
                    this,
                    HideWindow
                );

                isLoaded = true;
            }
        }
        private void Window_Closed(object sender, EventArgs e)
        {
            if (shield != null)
            {
                shield.Dispose();
            }

            // ウィンドウが閉じられたときに、更新処理のキャンセルを要求する
            ((UpdateModuleViewModel)this.DataContext).CancelUpdate();
        }
        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            try
            {
                var startInfo = new System.Diagnostics.ProcessStartInfo(e.Uri.ToString());
                System.Diagnostics.Process.Start(startInfo);
            }
            catch (Exception ex)
            {
                ShowFatalLogAndErrorMessage(ex);
                // When a link cannot be opened, the error is shown and the whole application then
                // ends.
                System.Windows.Application.Current.Shutdown();
            }
        }
        private void ShowInstalledModulesButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The overlay is shown while the modal dialog is open; ShowDialog blocks until the
                // dialog closes, and the overlay is hidden afterwards.
                lightBoxBorder.Visibility = System.Windows.Visibility.Visible;
                var window = new InstalledModuleWindow { DataContext = this.DataContext, Owner = this };
                window.ShowDialog();
                lightBoxBorder.Visibility = System.Windows.Visibility.Hidden;
            }
            catch (Exception ex)
            {
                ShowFatalLogAndErrorMessage(ex);
            }
        }
        private void ShowEditDisplayButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                lightBoxBorder.Visibility = System.Windows.Visibility.Visible;
                var window = new EditDisplayListWindow { DataContext = this.DataContext, Owner = this };
                // ShowDialog returns a nullable bool, and only a true result selects the first
                // item in the uninstalled list.
                var dialogResult = window.ShowDialog();

                // 表示リストの変更が確定したら、表示リストの先頭を選択する
                if (dialogResult.GetValueOrDefault() && dialogResult.HasValue)
                    this.uninstalledModuleList.SelectFirst();
                
                lightBoxBorder.Visibility = System.Windows.Visibility.Hidden;
            }
            catch (Exception ex)
            {
                ShowFatalLogAndErrorMessage(ex);
            }
        }
        private void DataGrid_ModuleSelected(object sender, ModuleEventArgs e)
        {

        }

        /// <summary>
        /// The window itself is passed to StartUpdate.
        /// </summary>
        private void UpdateButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ((UpdateModuleViewModel)this.DataContext).StartUpdate(this);
            }
            catch (UnexecutableException ex)
            {
                // When IsAbort is set, the application shuts down; any other UnexecutableException
                // is ignored and the window stays open.
                if (ex.IsAbort)
                    System.Windows.Application.Current.Shutdown();
            }
        }

        /// <summary>
        /// Close raises Closed, and that handler sends the cancel request.
        /// </summary>
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            //キャンセル時の処理はWindow_Closedで実装

            this.Close();
        }
        #endregion
    }
}
