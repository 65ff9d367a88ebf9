/*
 * Attached properties that let the Enter key check a RadioButton. Setting IsChecked to any
 * non-null value subscribes a KeyDown handler that, while the value is true, checks the button on
 * Return. Setting
 * OnkeyDownCommand or its parameter subscribes a second handler that, on Return, checks the button
 * and runs the command. Both handlers read the attached values when the key is pressed, so values
 * bound later are still used.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

namespace Obtato.MessageCenter.Client.Controls.Behavior
{
    /// <summary>
    /// ラジオボタンをエンターキーで押した際の挙動のビヘイビア
    /// 右クリック時も、チェックのみ行わせる。
    /// </summary>
    public static class RBEnterAsCheckBehavior
    {
        /// <summary>
        /// IsCheckedアタッチプロパティ。
        /// ラジオボタンのキーイベントとチェックをひもづける。
        /// </summary>
        public static DependencyProperty IsCheckedProperty =
                    DependencyProperty.RegisterAttached("IsChecked", typeof(object), typeof(RBEnterAsCheckBehavior),
                                                        new UIPropertyMetadata(false, IsCheckedPropertyChanged));

        // エンターキー押下時のコマンドパラメータをひもづける
        public static DependencyProperty OnkeyDownCommandParamProperty =
                    DependencyProperty.RegisterAttached("OnkeyDownCommandParam", typeof(object), typeof(RBEnterAsCheckBehavior),
                                                        new UIPropertyMetadata(null, OnLoadedCommandPropertyChanged));

        // エンターキー押下時のコマンドをひもづける
        public static DependencyProperty OnkeyDownCommandProperty =
                    DependencyProperty.RegisterAttached("OnkeyDownCommand", typeof(ICommand), typeof(RBEnterAsCheckBehavior),
                                                        new UIPropertyMetadata(null, OnLoadedCommandPropertyChanged));

        /// <summary>
        /// IsCheckedプロパティが変更された際に呼ばれるハンドラ
        /// </summary>
        /// <remarks>
        /// 対象のラジオボタンのキーイベントをつけはずしする。
        /// </remarks>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void IsCheckedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RadioButton rButton = d as RadioButton;
            if (rButton == null)
            {
                return;
            }

            // The value is typed object, so false counts as non-null too. Every non-null change
            // removes the old subscription and adds a new one, leaving one KeyDown handler, and
            // only a change to null detaches it.
            if (e.OldValue != null)
            {
                rButton.KeyDown -= Button_IsChecked;
            }
            if (e.NewValue != null)
            {
                // This handler and the command handler can both be on KeyDown at once; they then
                // run in the order they were subscribed.
                rButton.KeyDown += Button_IsChecked;
            }
        }

        /// <summary>
        /// ラジオボタンのキーダウンイベント
        /// エンターキーならラジオボタンのIsCheckedプロパティをtrueにする。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void Button_IsChecked(object sender, KeyEventArgs e)
        {
            RadioButton button = sender as RadioButton;

            if (button == null)
            {
                return;
            }

            // The attached value is cast to bool here. The button is checked on Return only while
            // that value is true, so a false value gives Enter no effect in this handler.
            if (RBEnterAsCheckBehavior.GetIsChecked(button) &&
                e.Key == Key.Return)
            {
                button.IsChecked = true;
            }
        }

        /// <summary>
        /// IsCheckedプロパティのTrue/Falseをセットする。
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="value"></param>
        public static void SetIsChecked(DependencyObject obj, bool value)
        {
            obj.SetValue(IsCheckedProperty, value);
        }

        /// <summary>
        /// IsChecked属性をデータから取得する。
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static bool GetIsChecked(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsCheckedProperty);
        }

        /// <summary>
        /// エンターキーが押された際のコマンドパラメータを指定する。
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="value"></param>
        public static void SetOnkeyDownCommandParam(DependencyObject obj, object value)
        {
            obj.SetValue(OnkeyDownCommandParamProperty, value);
        }

        /// <summary>
        /// エンターキーが押された際のコマンドパラメータを取得する。
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static object GetOnkeyDownCommandParam(DependencyObject obj)
        {
            return obj.GetValue(OnkeyDownCommandParamProperty);
        }

        /// <summary>
        /// エンターキーが押された際のコマンドを指定する。
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="value"></param>
        public static void SetOnkeyDownCommand(DependencyObject obj, ICommand value)
        {
            obj.SetValue(OnkeyDownCommandProperty, value);
        }

        /// <summary>
        /// エンターキーが押された際のコマンドを取得する。
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static ICommand GetOnkeyDownCommand(DependencyObject obj)
        {
            return (ICommand)obj.GetValue(OnkeyDownCommandProperty);
        }

        /// <summary>
        /// コマンド属性を変更する際に呼び出される。
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void OnLoadedCommandPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RadioButton rButton = d as RadioButton;
            if (rButton == null)
            {
                return;
            }

            // The command and its parameter both route here. The subscription is removed and added
            // back while either value is non-null, so at most one KeyDown subscription exists.
            rButton.KeyDown -= Button_KeyDown;
            if (GetOnkeyDownCommand(rButton) != null || GetOnkeyDownCommandParam(rButton) != null)
            {
                rButton.KeyDown += Button_KeyDown;
            }
        }

        /// <summary>
        /// ラジオボタンのキーダウン時に呼ばれる。
        /// enter キーだったら処理を実行する。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void Button_KeyDown(object sender, KeyEventArgs e)
        {
            RadioButton button = sender as RadioButton;
            if (button == null)
            {
                return;
            }

            // Both values are read at key time, so the latest bound command and parameter are
            // used.
            ICommand command = RBEnterAsCheckBehavior.GetOnkeyDownCommand(button);
            object param = RBEnterAsCheckBehavior.GetOnkeyDownCommandParam(button);

            // CanExecute gates the whole action: when it returns false, Return neither checks the
            // button nor runs the command.
            if (command != null && command.CanExecute(param) &&
                e.Key == Key.Return)
            {
                // The button is checked before Execute, so IsChecked is already true when the
                // command runs.
                button.IsChecked = true;
                command.Execute(param);
            }
        }
    }
}
