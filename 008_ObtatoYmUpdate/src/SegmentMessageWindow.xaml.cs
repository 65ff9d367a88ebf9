/*
 * Code-behind for a message dialog that shows the system warning icon, puts keyboard focus on its
 * OK button and opens hyperlinks from its content. Window_Loaded runs Initialize only on the first
 * Loaded event. A failure during setup or while opening a link is logged as fatal with maintenance
 * code 30000 and then swallowed, so the dialog stays open.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;
using Obtato.IxroTo;
using Obtato.YmUpdate.Controls;
using Obtato.YmUpdate.Mvvm;
using Obtato.YmUtil;
using Obtato.YmWorkflow.ProcessInterface;
using Obtato.IxroTo.Log;

namespace Obtato.YmUpdate
{
    /// <summary>
    /// SegmentMessageWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class SegmentMessageWindow : Window
    {
        private static readonly Obtato.YmUtil.Logger log = new Obtato.YmUtil.Logger();

        /// <summary>
        /// Set after the first Initialize so that later Loaded events skip setup.
        /// </summary>
        private bool isLoaded = false;

        /// <summary>
        /// SegmentMessageWindow.xaml の相互作用ロジック
        /// </summary>
        public SegmentMessageWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!isLoaded)
            {
                this.Initialize();
                isLoaded = true;
            }
        }
        private void Initialize()
        {
            try
            {
                //警告アイコンを設定
                var icon = System.Drawing.SystemIcons.Warning;
                // Int32Rect.Empty converts the whole icon, which is then shown in the image
                // element.
                var bitmap = System.Windows.Interop.Imaging.CreateBitmapSourceFromHIcon(icon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                
                image.Source = bitmap;

                Keyboard.Focus(okButton); //OKボタンにフォーカスを設定（Enterで閉じれるように）
            }
            catch (System.Exception ex)
            {
                log.Fatal(new MaintenanceCode(30000), "システムエラーが発生しました。", ex);
             }
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            try
            {
                // The link's URI string is handed to Process.Start as the target to open.
                var startInfo = new System.Diagnostics.ProcessStartInfo(e.Uri.ToString());
                System.Diagnostics.Process.Start(startInfo);
            }
            catch (System.Exception ex)
            {
                // Unlike the update window, a failed link here only logs and does not shut down
                // the application.
                log.Fatal(new MaintenanceCode(30000), "システムエラーが発生しました。", ex);
            }
        }
    }
}
