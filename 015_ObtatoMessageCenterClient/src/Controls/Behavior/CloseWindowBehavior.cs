/*
 * Attached Close property that closes a window from data. It can be set on the Window itself or on
 * any element inside one, and turning it true closes the window that hosts that element.
 */
using System.Windows;

namespace Obtato.MessageCenter.Client.Controls.Behavior
{
    /// <summary>
    /// ポップアップウィンドウ用のビヘイビア
    /// </summary>
    public static class CloseWindowBehavior
    {
        /// <summary>
        /// 独自属性をWindowに定義
        /// </summary>
        public static readonly DependencyProperty CloseProperty =
                    DependencyProperty.RegisterAttached("Close", typeof(bool), typeof(CloseWindowBehavior),
                    new PropertyMetadata(false, OnCloseChanged));

        // セッター、ゲッター
        public static bool GetClose(DependencyObject obj)
        {
            return (bool)obj.GetValue(CloseProperty);
        }

        public static void SetClose(DependencyObject obj, bool value)
        {
            obj.SetValue(CloseProperty, value);
        }

        /// <summary>
        /// プロパティ値の更新時に呼ばれる。
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void OnCloseChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Windowでなければ、所属するWindowを取得
            Window sender = d as Window;
            if (sender == null)
            {
                // For an element that is not a Window, the hosting window is looked up. If the
                // element is in no window, nothing is closed.
                sender = Window.GetWindow(d);
            }

            // trueならウィンドウを閉じて
            if (GetClose(d) && sender != null)
            {
                sender.Close();
            }
        }

    }
}
