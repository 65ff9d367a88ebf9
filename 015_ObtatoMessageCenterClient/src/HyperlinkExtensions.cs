/*
 * Adds an attached flag to a Hyperlink that makes it open its target outside the application.
 * Setting the flag subscribes to the link's navigate event, and clearing it unsubscribes. Each
 * navigation is first checked against the process-start limiter. Only then is the address handed
 * to Process.Start, and any failure is logged instead of being thrown.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Navigation;
using Obtato.MessageCenter.Client.Log;
using Obtato.MessageCenter.Client.Properties;

namespace Obtato.MessageCenter.Client
{
    /// <summary>
    /// ハイパーリンクを外部で開くための添付プロパティ
    /// </summary>
    public static class HyperlinkExtensions
    {
        /// <summary>
        /// ハイパーリンクを外部で開くかどうかを示すプロパティ
        /// </summary>
        public static readonly DependencyProperty IsExternalProperty =
            DependencyProperty.RegisterAttached("IsExternal", typeof(bool), typeof(HyperlinkExtensions), new UIPropertyMetadata(false, OnIsExternalChanged));

        /// <summary>
        /// IsExternalプロパティのGetter
        /// </summary>
        /// <param name="obj">Dependency object</param>
        /// <returns>プロパティ値</returns>
        public static bool GetIsExternal(DependencyObject obj)
        {
            // The stored value is unboxed directly; the default of false comes from the metadata
            // registered above.
            return (bool)obj.GetValue(IsExternalProperty);
        }

        /// <summary>
        /// IsExternalプロパティのSetter
        /// </summary>
        /// <param name="obj">Dependency object</param>
        /// <param name="value">プロパティ値</param>
        public static void SetIsExternal(DependencyObject obj, bool value)
        {
            obj.SetValue(IsExternalProperty, value);
        }

        /// <summary>
        /// 値変更時チェック＆処理
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="args">変更情報</param>
        private static void OnIsExternalChanged(object sender, DependencyPropertyChangedEventArgs args)
        {
            // Use the property only on Hyperlink elements, because the result of the as cast is
            // used without a null check.
            Hyperlink link = sender as Hyperlink;
            if ((bool)args.NewValue)
            {
                // The change callback runs only when the value actually changes, so setting true
                // twice does not add the handler twice.
                link.RequestNavigate += new RequestNavigateEventHandler(Hyperlink_RequestNavigate);
            }
            else
            {
                // Removing a handler that was never added does nothing, so clearing an unset flag
                // is harmless.
                link.RequestNavigate -= Hyperlink_RequestNavigate;
            }
        }

        /// <summary>
        /// ナビゲートイベント
        /// </summary>
        /// <param name="sender">Hyperlink</param>
        /// <param name="e">EventArgs</param>
        private static void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            try
            {
                // The full absolute address is passed as the file name, so the shell opens it with
                // its default handler.
                var pso = new ProcessStartInfo(e.Uri.AbsoluteUri);
                // ProcessStartを試行可能か判断します
                if (!ProcessStartLimitter.Instance.CanStartProcess(pso))
                {
                    // 試行できない場合は何もしない
                    return;
                }

                // The returned Process is disposed at once; only the launch matters here, not the
                // process handle.
                using (Process.Start(pso)) { }
                // Handled is set only after a successful start. When the limiter refuses or the
                // start fails, it stays false.
                e.Handled = true;
            }
            catch (Exception ex)
            {
                // ObjectDisposedExceptionなどが発生したら、何もしない。
                // ただ、ログには記録しておく。
                Logger.Instance.Error(new MaintenanceCode(61405, 2002), Resources.L61405_2002, ex);
            }
        }
    }
}
