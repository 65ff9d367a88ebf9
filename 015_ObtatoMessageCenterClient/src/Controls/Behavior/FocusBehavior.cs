/*
 * Attached IsFocused property that acts as a one-shot focus request. Setting it true moves
 * keyboard focus to the element, then the property is put back to false so that the next true is
 * again a change and fires the callback. The property binds two-way by default, so the reset also
 * reaches a bound source property.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace Obtato.MessageCenter.Client.Controls.Behavior
{
    /// <summary>
    /// フォーカスビヘイビア
    /// </summary>
    public static class FocusBehavior
    {
        /// <summary>
        /// フォーカス用プロパティ
        /// </summary>
        public static readonly DependencyProperty IsFocusedProperty =
                    DependencyProperty.RegisterAttached("IsFocused", typeof(bool), typeof(FocusBehavior),
                    new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                                                    new PropertyChangedCallback(OnIsFocusedPropertyChanged)));
        
        // セッター・ゲッター
        public static bool GetIsFocused(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsFocusedProperty);
        }

        public static void SetIsFocused(DependencyObject obj, bool value)
        {
            obj.SetValue(IsFocusedProperty, value);
        }

        /// <summary>
        /// IsFocusedプロパティの値が変更された際に呼ばれる。
        /// </summary>
        /// <param name="dpObj"></param>
        /// <param name="e"></param>
        private static void OnIsFocusedPropertyChanged(DependencyObject dpObj, DependencyPropertyChangedEventArgs e)
        {
            var fe = dpObj as UIElement;

            if (fe == null)
            {
                return;
            }

            // Only a change to true acts; the reset to false comes back through this callback and
            // stops here.
            if ((bool)e.NewValue)
            {
                if (fe.IsEnabled)
                {
                    if (fe.Focusable)
                    {
                        fe.Focus();
                    }
                    else
                    {
                        // An enabled element that cannot take focus itself passes focus on to the
                        // next element in tab order. A disabled element gets no focus, but the
                        // flag is still reset below.
                        fe.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    }
                }

                Action<UIElement> resetProperty = el => SetIsFocused(el, false);
                // When called from a thread other than the element's own, the reset is queued on
                // its dispatcher instead of run directly.
                if (fe.Dispatcher != null && !fe.Dispatcher.CheckAccess())
                {
                    fe.Dispatcher.BeginInvoke(resetProperty, fe);
                }
                else
                {
                    resetProperty(fe);
                }
            }
        }    
    }
}
