/*
 * Attached Close property that controls a Popup from data. Setting it true closes the popup and
 * returns keyboard focus to the element the popup is placed against. A change to false hooks the
 * popup's Opened event, so each later opening moves focus to the first Button found inside it. The
 * change callback does the closing and the hooking, and the private search walks the popup's
 * content depth-first.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Obtato.MessageCenter.Client.Controls.Behavior
{
    /// <summary>
    /// ポップアップ用のビヘイビア
    /// </summary>
    public static class ClosePopupBehavior
    {
        /// <summary>
        /// 独自属性をPopupに定義
        /// </summary>
        public static readonly DependencyProperty CloseProperty =
                    DependencyProperty.RegisterAttached("Close", typeof(bool), typeof(ClosePopupBehavior),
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
            // Only Popup elements react; on any other element the value is stored but has no
            // effect.
            Popup sender = d as Popup;

            // Popup以外は対象外
            if (sender == null)
            {
                return;
            }

            // trueならPopupを閉じて
            if (GetClose(d))
            {
                // The Opened handler is removed before closing, so a popup closed through this
                // property stops grabbing focus when it opens, until the value goes false again.
                sender.Opened -= popup_Opened;
                sender.IsOpen = false;

                // フォーカスをターゲットへ移動
                if (sender.PlacementTarget != null)
                {
                    sender.PlacementTarget.Focus();
                }
            }
            // falseならPopupFocus用のイベント登録
            else
            {
                // The callback runs only when the value changes, so this hook is made on a change
                // from true to false. Each true removes the one handler that the previous false
                // added.
                sender.Opened += popup_Opened;
            }
        }

        /// <summary>
        /// PopupのOpenedイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void popup_Opened(object sender, EventArgs e)
        {
            if (sender is Popup)
            {
                SetFocusToFirstButton(sender as Popup);
            }
        }

        /// <summary>
        /// ポップアップ内の最初のボタンにフォーカスを当てる
        /// </summary>
        /// <param name="d"></param>
        /// <returns>ボタンにフォーカスを当てた場合true</returns>
        private static bool SetFocusToFirstButton(DependencyObject d)
        {
            // A Popup's content is not one of its visual children, so the count is zero for the
            // Popup itself and the search restarts at its Child.
            int cnt = VisualTreeHelper.GetChildrenCount(d);
            // PopupなのにChildが無い場合、Popupの中身を取り出して再チェック
            if (cnt == 0 && d is Popup && (d as Popup).Child != null)
            {
                return SetFocusToFirstButton((d as Popup).Child);
            }

            for (int i = 0; i < cnt; i++)
            {
                var child = VisualTreeHelper.GetChild(d, i);

                // ボタンだったらFocus指定して終了
                if (child is Button)
                {
                    (child as Button).Focus();
                    // Button and its subclasses match, but other button-like controls such as
                    // RadioButton do not. The search stops at the first match in depth-first
                    // order, returns true once Focus has been called, and never looks at controls
                    // inside that Button.
                    return true;
                }
                else
                {
                    // ボタンでなければ再検索
                    if (SetFocusToFirstButton(child))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

    }
}
