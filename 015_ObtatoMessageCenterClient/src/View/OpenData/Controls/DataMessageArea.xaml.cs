/*
 * Code-behind for the message area. It enables the post button only when FormedMessage accepts the
 * typed text. It scrolls the message ScrollViewer to the bottom and refocuses the input box when
 * visibility changes either way, after a post, and when typing while already at the bottom.
 * SetScrollPosition defers both jobs through a 300 ms DispatcherTimer. When the DataContext is an
 * ObtatoDriveDataViewModel, focus entering and leaving the input box calls its StartAutoRefreshing
 * and EndAutoRefreshing. The vertical scroll bar is found by walking the ScrollViewer's visual
 * tree.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.Linq;

using Obtato.MessageCenter.Client.Model;

namespace Obtato.MessageCenter.Client.View.OpenData.Controls
{
    public partial class DataMessageArea : UserControl
    {
        public DataMessageArea()
        {
            InitializeComponent();

        }

        /// <summary>
        /// スクロール位置をメッセージ記入欄にして、フォーカスを設定
        /// </summary>
        private void SetScrollPosition()
        {
            // スクロールのジョブ
            Action scrolling = () =>
            {
                this.MessageScroll.ScrollToBottom();
            };

            // 入力ブロックにフォーカスを当てるジョブ
            Action focusing = () =>
            {
                this.messageText.Focus();
                Keyboard.Focus(this.messageText);
            };

            // ダイアログが閉じてから動作させるタイマを作成
            DispatcherTimer dt = new DispatcherTimer();
            // Each call creates a new timer that stops on its first Tick, so it fires once.
            // Several calls close together each scroll and focus once.
            dt.Interval = new TimeSpan(0, 0, 0, 0, 300);

            // タイマの終了イベント
            dt.Tick += (s, ea) =>
            {
                // タイマを止める
                dt.Stop();

                // スクロールさせる
                this.Dispatcher.Invoke(scrolling, System.Windows.Threading.DispatcherPriority.ApplicationIdle);

                // フォーカスを設定する
                this.Dispatcher.Invoke(focusing, System.Windows.Threading.DispatcherPriority.Normal);

            };

            // タイマを起動する
            dt.Start();
        }

        /// <summary>
        /// ScrollBarを取り出す
        /// </summary>
        /// <param name="viewer">　ScrollViewer </param>
        /// <returns>　縦スクロールバーがあったら、それ。なければnull</returns>
        private ScrollBar GetVerticalScrollBar(ScrollViewer viewer)
        {
            // ApplyTemplate builds the template parts if they are missing, so the ScrollBar
            // children exist before the search. The result is null if none is vertical.
            viewer.ApplyTemplate();
            return this.GetVisualChild<ScrollBar>(viewer)
                    .FirstOrDefault(d => d.Orientation == Orientation.Vertical);
        }

        /// <summary>
        /// 子要素をリストで受け取る
        /// </summary>
        /// <param name="parent">  親要素</param>
        private IEnumerable<TElement> GetVisualChild<TElement>(DependencyObject parent)
        {
            // 子要素を取り出して、型が合うものを返す
            var children = this.GetVisualChild(parent).ToArray();
            // Matching direct children are yielded first, then each child's subtree in turn. The
            // children array is taken once because it is used twice. FirstOrDefault stops the lazy
            // walk early.
            foreach (var child in children.OfType<TElement>())
            {
                yield return child;
            }

            // 子要素の子孫からも型が合うものを返す
            foreach (var child in children.SelectMany<DependencyObject, TElement>(d => GetVisualChild<TElement>(d)))
            {
                yield return child;
            }
        }

        /// <summary>
        /// 子要素をリストにして返す
        /// </summary>
        private IEnumerable<DependencyObject> GetVisualChild(DependencyObject parent)
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                yield return VisualTreeHelper.GetChild(parent, i);
            }
        }

        /// <summary>
        /// 表示状態が変わった時
        /// </summary>
        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            this.SetScrollPosition();
        }

        /// <summary>
        /// メッセージ記入欄に入力された時
        /// </summary>
        private void messageText_TextChanged(object sender, TextChangedEventArgs e)
        {
            // メッセージ記入欄に入力された時動くイベントメソッド
            if (sender is TextBox)
            {
                FormedMessage text = new FormedMessage(((TextBox)sender).Text);
                this.postMessageButton.IsEnabled = text.CanPostMessage();

                ScrollBar bar = this.GetVerticalScrollBar(this.MessageScroll);
                // Auto-scroll needs three things: a bar, a scroll range above 0, and a bar at the
                // bottom. For example, with Maximum 120 and Value 120 it scrolls, but with Value
                // 80 it keeps the user's position.
                if (bar != null && 0 < bar.Maximum && bar.Maximum == bar.Value)
                {
                    // 一番下にいたら自動で最下行に見せてくれ
                    this.SetScrollPosition();
                }
            }
        }

        // メッセージ記入欄にフォーカスが当たった時
        private void messageText_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // The cast happens at event time. If the DataContext is null or of another type,
            // nothing happens.
            var viewModel = DataContext as ObtatoDriveDataViewModel;
            if (viewModel != null)
            {
                viewModel.StartAutoRefreshing(this);
            }
        }

        /// <summary>
        /// This ends the refresh that GotKeyboardFocus started, under the same DataContext check.
        /// </summary>
        private void messageText_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            var viewModel = DataContext as ObtatoDriveDataViewModel;
            if (viewModel != null)
            {
                viewModel.EndAutoRefreshing();
            }
        }

        // メッセージ投稿の後
        private void postMessageButton_Click(object sender, RoutedEventArgs e)
        {
            // 一番下までスクロールしてフォーカス
            this.SetScrollPosition();
        }

    }
}
