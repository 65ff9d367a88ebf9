/*
 * Hosts the network-settings window. The constructor builds a NetworkSettingDialogViewModel from
 * the product ID, generation and help parameters, then makes it the data context. The click
 * handlers forward to that view model's OK, Help and Config commands. Each handler catches any
 * exception and logs it through WriteErrorLog with its own maintenance code, so a failure is
 * logged and does not propagate. F1 reaches the same help path as the Help button, but only when
 * the view model reports a help path.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Obtato.YmActivate.NetworkSettingDialog.Model;
using Obtato.YmActivate.NetworkSettingDialog.ViewModel;
using Obtato.IxroTo.Log;
using Obtato.IxroTo.Win32;
using Obtato.YmUtil;
using Obtato.YmUtil.Toolkit;


namespace Obtato.YmActivate.NetworkSettingDialog.View
{
    /// <summary>
    /// NetworkSettingDialogView.xaml の相互作用ロジック を使用する。
    /// </summary>
    public partial class NetworkSettingDialogView : Window
    {
        #region Field

        /// <summary>
        /// 対象のビューモデルへの参照
        /// </summary>
        private NetworkSettingDialogViewModel _vm;

        #endregion


        #region Constructor

        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        /// <param name="productDetectId">初期化で呼ばれる製品ダイアログから通知された製品IDが渡される。</param>
        /// <param name="productGeneration">世代が渡される。</param>
        /// <param name="helpParameter">ヘルプのパラメーターが渡される。</param>
        /// <remarks>
        /// 
        /// 1.ViewModel生成
        /// 2.データコンテキスト更新
        /// 
        /// </remarks>
        public NetworkSettingDialogView(String productDetectId, UInt32 productGeneration, HelpParameter helpParameter)
        {
            // InitializeComponent runs first so the XAML elements exist. DataContext is assigned
            // only after the view model constructor has loaded the stored values, so bindings read
            // the loaded state at once. Outside the designer, a null product ID or help parameter
            // throws from the view model constructor, and no window instance is returned.
            InitializeComponent();

            //ViewModel生成
            _vm = new NetworkSettingDialogViewModel(productDetectId, productGeneration, helpParameter);

            //データコンテキスト更新
            DataContext = _vm;
        }

        #endregion


        #region Methode

        /// <summary>
        /// 例外処理の共通メソッドです。
        /// </summary>
        /// <param name="mc">メッセージ情報</param>
        /// <param name="ex">例外情報</param>
        private void WriteErrorLog(MaintenanceCode mc, Exception ex)
        {
            // A new Logger is created for each failure. The message text is the same for every
            // handler, so only the MaintenanceCode tells which button failed.
            var logger = new Logger();
            logger.Error(mc, "ネットワーク設定ダイアログでエラーが発生しました。", ex);
        }

        #endregion


        #region Event-Handler

        /// <summary>
        /// キャンセルボタンのクリック時の処理です。
        /// </summary>
        /// <param name="sender">呼出元のコントロール</param>
        /// <param name="e">ルーテッドイベント情報</param>
        private void CancelClick(object sender, RoutedEventArgs e)
        {
            // Closing without running OKCommand means nothing is written back. Values edited in
            // the window are simply dropped along with the view model.
            try
            {
                //入力の値を破棄して、ロードした値に戻して終了する
                Close();
            }
            catch (Exception ex)
            {
                this.WriteErrorLog(new MaintenanceCode(19011, 3), ex);
            }
        }

        /// <summary>
        /// OKボタンのクリック時の処理です。
        /// </summary>
        /// <param name="sender">呼出元のコントロール</param>
        /// <param name="e">ルーテッドイベント情報</param>
        private void OKClick(object sender, RoutedEventArgs e)
        {
            try
            {
                //コマンドを実行してレジストリに入力された値を保存して終了する
                _vm.OKCommand.Execute(null);
                // Close runs only after OKCommand returns. If saving throws, control jumps to the
                // catch, the error is logged and the window stays open.
                Close();
            }
            catch (Exception ex)
            {
                this.WriteErrorLog(new MaintenanceCode(19011, 2), ex);
            }
        }

        /// <summary>
        /// ヘルプボタンのクリック時の処理です。
        /// </summary>
        /// <param name="sender">呼出元のコントロール</param>
        /// <param name="e">ルーテッドイベント情報</param>
        private void HelpClick(object sender, RoutedEventArgs e)
        {
            try
            {
                //コマンドを実行してヘルプを表示する
                _vm.HelpCommand.Execute(null);
            }
            catch (Exception ex)
            {
                this.WriteErrorLog(new MaintenanceCode(19011, 4), ex);
            }
        }

        /// <summary>
        /// キー押下時の処理です。
        /// </summary>
        /// <param name="sender">呼出元のコントロール</param>
        /// <param name="e">ルーテッドイベント情報</param>
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            //
            // F1でヘルプ
            //
            if (_vm.IsShowHelp)
            {
                // The help check comes first, so with a null or empty HelpPath the F1 key is
                // ignored entirely.
                if (e.Key == Key.F1)
                {
                    // HelpClick is queued at ApplicationIdle rather than called directly, so help
                    // opens only after the dispatcher has finished its pending higher-priority
                    // work for this key press. A fresh RoutedEventArgs is passed because HelpClick
                    // uses neither of its arguments.
                    Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() => this.HelpClick(this, new RoutedEventArgs())), DispatcherPriority.ApplicationIdle);
                }
            }
        }

        /// <summary>
        /// いつもサポートページが表示される機能を使用するボタン押下時の処理を行います。
        /// </summary>
        /// <param name="sender">呼出元のコントロール</param>
        /// <param name="e">ルーテッドイベント情報</param>
        private void ConfigClick(object sender, RoutedEventArgs e)
        {
            // ConfigCommand starts an external settings program located beside this assembly. If
            // that launch throws, the catch logs it with its own code and the window stays open.
            try
            {
                //コマンドを実行してネットワーク設定ツールを開く
                _vm.ConfigCommand.Execute(null);
            }
            catch (Exception ex)
            {
                this.WriteErrorLog(new MaintenanceCode(19011, 5), ex);
            }
        }

        #endregion
    }
}
