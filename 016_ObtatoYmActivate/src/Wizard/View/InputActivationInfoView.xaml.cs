/*
 * Drives a step-by-step input form with five sections: product, Obtato registry number, place of
 * purchase, serial number and customer number. Each section is a pair of elements, an _Opened one
 * and a _Closed one, and only one section is expanded at a time. User actions open a section and
 * run a view-model command. NextFocus then asks NextPanel for the next visible section whose
 * result is not OK, expands it through OpenOnlyPanel and focuses its first control, or moves to
 * the Execute button when no section is pending. The three MultiBlockTextBox focus handlers record
 * the box the user leaves in _lostForcusTextBox, and the next section switch runs that box's
 * register command through ValidateLostForcusTextBox. Most handlers read _vm, which is assigned
 * only in UserControl_Loaded.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Obtato.YmActivate.Mvvm;
using Obtato.YmActivate.Wizard.Utility;
using Obtato.YmActivate.Wizard.ViewModel;
using Obtato.IxroTo.BizLogic.ProductApp;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Effects;
using Obtato.IxroTo.Controls;
using ValidationResult = Obtato.YmActivate.Wizard.ViewModel.ValidationResult;

namespace Obtato.YmActivate.Wizard.View
{
    /// <summary>
    /// InputActivationInfoView.xaml の相互作用ロジック
    /// </summary>
    public partial class InputActivationInfoView : UserControl
    {
        /// <summary>
        /// View model taken from DataContext on load; it is null until then, which the
        /// IsInputCompletedChanged handlers check before using it.
        /// </summary>
        InputActivationInfoViewModel _vm;

        /// <summary>
        /// Text box the user last left, recorded by the txt*_IsKeyboardFocusWithinChanged handlers;
        /// ValidateLostForcusTextBox consumes it and sets it back to null, so each focus loss leads
        /// to at most one validation.
        /// </summary>
        MultiBlockTextBox _lostForcusTextBox;

        public InputActivationInfoView()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The view needs its DataContext to be an InputActivationInfoViewModel by the time it
            // loads, because the following lines dereference _vm without a check.
            _vm = this.DataContext as InputActivationInfoViewModel;

            // From here on, an OK result from the Obtato registry number check advances focus and,
            // for network products, also runs ExecuteCommand.
            _vm.ValidateObtatoRegNoCompleted += new EventHandler(ValidateObtatoRegistryNoCompleted);

            // Passing ProductSelection_Opened makes NextPanel scan every other section from the
            // top in a single pass, so the form opens on the first visible section still lacking
            // an OK result.
            NextFocus(ProductSelection_Opened); // 次に入力すべき項目にフォーカスを移動
        }

        // 商品選択の [選択する] ボタン押下
        private void ProductChangeButton_Click(object sender, RoutedEventArgs e)
        {
            // Must run before each section switch, because the focus-loss handlers only record the
            // box and never validate it themselves.
            ValidateLostForcusTextBox();    // 直前にフォーカスが当たっていたTextBoxを検証する
            OpenOnlyPanel(ProductSelection_Opened);
            // Product buttons are focused through a deferred dispatcher call in FocusControl,
            // since the product list has only just been made visible.
            FocusControl(ProductSelection_Opened);
        }

        // 商品選択の [選ぶ] ボタン押下
        private void ProductSelectButton_Click(object sender, RoutedEventArgs e)
        {
            // 選択された商品をViewModelに渡す
            Button selectedButton = e.OriginalSource as Button;
            // A click that did not originate on a Button, or on a button without a Tag, selects
            // nothing and leaves focus where it is.
            if (selectedButton == null)
            {
                return;
            }
            if (selectedButton.Tag == null)
            {
                return;
            }
            // The button's Tag is passed unchanged as the command parameter, both to CanExecute
            // and to Execute.
            RelayCommand<ProductInfo> registerCommand = _vm.SelectProductCommand;
            if (registerCommand.CanExecute(selectedButton.Tag))
            {
                registerCommand.Execute(selectedButton.Tag);
            }

            // NextPanel never returns the product section, so focus goes to a later section, or to
            // the Execute button when it is visible and enabled.
            NextFocus(ProductSelection_Opened); // 次に入力すべき項目にフォーカスを移動
        }

        // 弥生会員カード番号の [ここをクリックしてください] テキスト押下 or 入力完了時
        private void lblObtatoRegistryNo_IsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue == false) return;  // フォーカスが外れたときは処理なし

            ValidateLostForcusTextBox();    // 直前にフォーカスが当たっていたTextBoxを検証する
            OpenOnlyPanel(ObtatoRegistryNo_Opened);

            // An incomplete entry resets the stored result to None while the section is reopened
            // for editing; a completed entry keeps its result.
            if (txtObtatoRegistryNo.IsInputCompleted == false)
            {
                _vm.ObtatoRegNoResult = ValidationResult.None;
            }

            // Reaching the label by Shift+Tab means the user is moving backward, so focus goes to
            // linkObtatoRegNo instead of entering the text box.
            if (IsShiftTabKeyDown() == true)
            {
                // shift+tab キー押下時
                linkObtatoRegNo.Focus();
            }
            else
            {
                txtObtatoRegistryNo.Focus();
            }
        }

        // 弥生会員カード番号のTextBoxからフォーカスが外れたとき
        private void txtObtatoRegistryNo_IsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue == true) return;   // フォーカスが当たったときは処理なし

            // Only the box is recorded here; validation waits for ValidateLostForcusTextBox on the
            // next section switch or when the Execute button gets focus.
            _lostForcusTextBox = sender as MultiBlockTextBox;   // 直前にフォーカスが当たっていたTextBoxとして退避
        }

        // 弥生会員カード番号の入力が完了したときの処理
        private void txtObtatoRegistryNo_IsInputCompletedChanged(object sender, EventArgs e)
        {
            // Completion changes seen before load, or while the view model reports IsInitializing,
            // are ignored, so no register command runs for them.
            if (_vm == null)
                return;

            if (_vm.IsInitializing == true)
                return;

            MultiBlockTextBox textBox = sender as MultiBlockTextBox;

            // Only the change to completed registers the number; a change back to incomplete does
            // nothing here.
            if (textBox.IsInputCompleted == true)
            {
                RelayCommand registerCommand = _vm.RegisterObtatoRegistryNoCommand;  // RelayCommandクラス（ICommand拡張）
                if (registerCommand.CanExecute(null))
                {
                    // Focus does not move here; ValidateObtatoRegistryNoCompleted does that when
                    // the view model raises ValidateObtatoRegNoCompleted.
                    registerCommand.Execute(null);
                }
            }
        }

        // 弥生会員カード番号の正当性チェック完了時
        void ValidateObtatoRegistryNoCompleted(object sender, EventArgs e)
        {
            // Any result other than OK leaves focus and panels as they are.
            if (_vm.ObtatoRegNoResult == ValidationResult.OK)
            {
                // 弥生会員カード番号が確認できた場合
                txtObtatoRegistryNo.IsKeyboardFocusWithinChanged -= new DependencyPropertyChangedEventHandler(txtObtatoRegistryNo_IsKeyboardFocusWithinChanged); // 処理なし
                // The focus-within handler is detached around NextFocus so that focus leaving the
                // text box here is not recorded in _lostForcusTextBox, and it is reattached
                // afterwards.
                NextFocus(ObtatoRegistryNo_Opened); // 次に入力すべき項目にフォーカスを移動
                txtObtatoRegistryNo.IsKeyboardFocusWithinChanged += new DependencyPropertyChangedEventHandler(txtObtatoRegistryNo_IsKeyboardFocusWithinChanged); // 処理なし

                // For a network product, ExecuteCommand runs immediately after focus has moved on
                // from the OK result.
                if (_vm.IsNetworkProduct == true)
                {
                    // ネットワーク製品の場合は有償/無償を取得しない
                    RelayCommand executeCommand = _vm.ExecuteCommand;
                    if (executeCommand.CanExecute(null))
                    {
                        executeCommand.Execute(null);
                    }
                }
            }
        }

        // 購入場所の [変更する] ボタン押下
        private void ObtainedFromChangeButton_Click(object sender, RoutedEventArgs e)
        {
            ValidateLostForcusTextBox();    // 直前にフォーカスが当たっていたTextBoxを検証する
            OpenOnlyPanel(ObtainedFromSelection_Opened);
            FocusControl(ObtainedFromSelection_Opened);
        }

        // 購入場所の [正規店の場合] [ネットワーク版] ボタン押下
        private void ObtainedFromSelectButton_Click(object sender, RoutedEventArgs e)
        {
            Button selectedButton = e.OriginalSource as Button;
            if (selectedButton.Tag == null)
            {
                return;
            }

            bool tag = false;
            // Tag must be a string that Boolean.TryParse accepts, True or False in any letter
            // case; any other text returns without selecting anything or moving focus.
            if (!Boolean.TryParse((string)selectedButton.Tag, out tag)) {
                return;
            }

            // The parsed value is the command parameter; NextPanel treats this section as done
            // once WayToGetResult is OK.
            RelayCommand<bool> registerCommand = _vm.SelectWayToGetCommand;
            if (registerCommand.CanExecute(tag))
            {
                registerCommand.Execute(tag);
            }

            NextFocus(ObtainedFromSelection_Opened); // 次に入力すべき項目にフォーカスを移動
        }

        // シリアルNoの [ここをクリックしてください] テキスト押下 or 入力完了時
        private void lblSerialNo_IsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue == false) return;  // フォーカスが外れたときは処理なし

            ValidateLostForcusTextBox();    // 直前にフォーカスが当たっていたTextBoxを検証する
            OpenOnlyPanel(SerialNo_Opened);

            // As in the Obtato registry number section, an incomplete entry resets SerialNoResult
            // to None.
            if (txtSerialNo.IsInputCompleted == false)
            {
                _vm.SerialNoResult = ValidationResult.None;
            }

            // Unlike the other two number sections, Shift+Tab is not checked here, so focus always
            // enters txtSerialNo.
            txtSerialNo.Focus();
        }

        // シリアルNoのTextBoxからフォーカスが外れたとき
        private void txtSerialNo_IsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue == true) return;   // フォーカスが当たったときは処理なし

            _lostForcusTextBox = sender as MultiBlockTextBox;   // 直前にフォーカスが当たっていたTextBoxとして退避
        }

        // シリアルNoの入力が完了したときの処理
        private void txtSerialNo_IsInputCompletedChanged(object sender, EventArgs e)
        {
            if (_vm == null)
                return;

            if (_vm.IsInitializing == true)
                return;

            MultiBlockTextBox textBox = sender as MultiBlockTextBox;

            if (textBox.IsInputCompleted == true)
            {
                RelayCommand registerCommand = _vm.RegisterSerialNoCommand;  // RelayCommandクラス（ICommand拡張）
                if (registerCommand.CanExecute(null))
                {
                    registerCommand.Execute(null);
                }

                // SerialNoResult is read directly after Execute returns; while it is not OK, focus
                // stays in the box.
                if (_vm.SerialNoResult == ValidationResult.OK)
                {
                    // シリアルNoが確認できた場合
                    textBox.IsKeyboardFocusWithinChanged -= new DependencyPropertyChangedEventHandler(txtSerialNo_IsKeyboardFocusWithinChanged); // 処理なし
                    // Detaching the focus-within handler keeps this box from being recorded in
                    // _lostForcusTextBox while NextFocus moves focus away; it is reattached right
                    // after.
                    NextFocus(SerialNo_Opened); // 次に入力すべき項目にフォーカスを移動
                    textBox.IsKeyboardFocusWithinChanged += new DependencyPropertyChangedEventHandler(txtSerialNo_IsKeyboardFocusWithinChanged); // 処理なし
                }
            }
        }

        // お客様番号の [ここをクリックしてください] テキスト押下 or 入力完了時
        private void lblCustomerNo_IsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue == false) return;  // フォーカスが外れたときは処理なし

            ValidateLostForcusTextBox();    // 直前にフォーカスが当たっていたTextBoxを検証する
            OpenOnlyPanel(CustomerNo_Opened);

            if (txtCustomerNo.IsInputCompleted == false)
            {
                _vm.CustomerNoResult = ValidationResult.None;
            }

            // Shift+Tab arrival sends focus to linkCustomerNo, the same way as in the Obtato
            // registry number section.
            if (IsShiftTabKeyDown() == true)
            {
                // shift+tab キー押下時
                linkCustomerNo.Focus();
            }
            else
            {
                txtCustomerNo.Focus();
            }
        }

        // お客様番号のTextBoxからフォーカスが外れたとき
        private void txtCustomerNo_IsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue == true) return;   // フォーカスが当たったときは処理なし

            _lostForcusTextBox = sender as MultiBlockTextBox;   // 直前にフォーカスが当たっていたTextBoxとして退避
        }

        // お客様番号の入力が完了したときの処理
        private void txtCustomerNo_IsInputCompletedChanged(object sender, EventArgs e)
        {
            if (_vm == null)
                return;

            if (_vm.IsInitializing == true)
                return;

            MultiBlockTextBox textBox = sender as MultiBlockTextBox;

            if (textBox.IsInputCompleted == true)
            {
                RelayCommand registerCommand = _vm.RegisterCustomerNoCommand;  // RelayCommandクラス（ICommand拡張）
                if (registerCommand.CanExecute(null))
                {
                    registerCommand.Execute(null);
                }

                // Same flow as the serial number: the result is checked right after the command,
                // and focus advances only on OK with the focus-within handler detached.
                if (_vm.CustomerNoResult == ValidationResult.OK)
                {
                    // お客様番号が確認できた場合
                    textBox.IsKeyboardFocusWithinChanged -= new DependencyPropertyChangedEventHandler(txtCustomerNo_IsKeyboardFocusWithinChanged); // 処理なし
                    NextFocus(CustomerNo_Opened); // 次に入力すべき項目にフォーカスを移動
                    textBox.IsKeyboardFocusWithinChanged += new DependencyPropertyChangedEventHandler(txtCustomerNo_IsKeyboardFocusWithinChanged); // 処理なし
                }
            }
        }

        // 実行エリアの [実行] ボタンにフォーカスが当たったとき
        private void ExecuteButton_GotFocus(object sender, RoutedEventArgs e)
        {
            ValidateLostForcusTextBox();    // 直前にフォーカスが当たっていたTextBoxを検証する
            // Null closes every section, so only the _Closed elements are shown while the Execute
            // button has focus.
            OpenOnlyPanel(null);
        }

        #region ### フォーカスコントロール ###

        // フォーカスが当たっているコントロールをもとに次に入力すべき項目へフォーカスを順に移動していく
        void NextFocus(Border current)
        {
            // next is null when no visible section is pending; OpenOnlyPanel(null) then closes
            // every section.
            Border next = NextPanel(current);

            // 次の項目を開く
            OpenOnlyPanel(next);

            if (next != null)
            {
                // 次の項目にフォーカスを移動
                FocusControl(next);
                return;
            }
            else
            {
                // 次の項目へフォーカスを移動できない場合 → すべて入力され、かつ実行ボタン活性 → 実行ボタンへ
                if (ExecutantArea.Visibility == Visibility.Visible &&
                    ExecuteButton.IsEnabled == true)
                {
                    // If the Execute area is hidden or the button is disabled, all sections stay
                    // closed and focus is not moved.
                    Close(current);  // 現在開いている項目を閉じる
                    ExecuteButton.Focus();
                }
            }
        }

        // 次に開くべきPanelを取得する
        Border NextPanel(Border current)
        {
            Border retPanel = null;
            int cnt = 0;
            // cnt stays 0 until the block for current is reached, so the first pass starts at
            // current itself; after that every block runs and increments cnt, and a second pass
            // wraps round to the sections before current, ending once cnt is 5 or more. Example:
            // current is ObtainedFromSelection_Opened, its result and SerialNoResult are OK, and
            // CustomerNoPanel is collapsed. The first pass ends with cnt 3. The second pass
            // reaches the Obtato registry number block at cnt 5 and returns it if that panel is
            // visible and not OK.
            while (cnt < 5)
            {
                // The product block only advances cnt and has no check, so the product section is
                // never returned.
                if (current == ProductSelection_Opened || cnt != 0)
                {
                    cnt++;
                }
                // Because current is checked first, a section whose result is still not OK is
                // returned to itself.
                if (current == ObtatoRegistryNo_Opened || cnt != 0)
                {
                    cnt++;

                    if (ObtatoRegistryNoPanel.Visibility == System.Windows.Visibility.Visible &&
                        _vm.ObtatoRegNoResult != ValidationResult.OK)
                    {
                        retPanel = ObtatoRegistryNo_Opened; break;
                    }
                }
                if (current == ObtainedFromSelection_Opened || cnt != 0)
                {
                    cnt++;

                    if (ObtainedFromSelectionPanel.Visibility == System.Windows.Visibility.Visible &&
                        _vm.WayToGetResult != ValidationResult.OK)
                    {
                        retPanel = ObtainedFromSelection_Opened; break;
                    }
                }
                if (current == SerialNo_Opened || cnt != 0)
                {
                    cnt++;

                    if (SerialNoPanel.Visibility == System.Windows.Visibility.Visible &&
                        _vm.SerialNoResult != ValidationResult.OK)
                    {
                        retPanel = SerialNo_Opened; break;
                    }
                }
                if (current == CustomerNo_Opened || cnt != 0)
                {
                    cnt++;

                    if (CustomerNoPanel.Visibility == System.Windows.Visibility.Visible &&
                        _vm.CustomerNoResult != ValidationResult.OK)
                    {
                        retPanel = CustomerNo_Opened; break;
                    }
                }
            }
            return retPanel;
        }

        // 入力エリアを開いたり閉じたりする
        void OpenOnlyPanel(Border target)
        {
            // Every section other than target is closed and target alone is opened, so at most one
            // section is open afterwards.
            if (target != ProductSelection_Opened)
                Close(ProductSelection_Opened);
            if (target != ObtatoRegistryNo_Opened)
                Close(ObtatoRegistryNo_Opened);
            if (target != ObtainedFromSelection_Opened)
                Close(ObtainedFromSelection_Opened);
            if (target != SerialNo_Opened)
                Close(SerialNo_Opened);
            if (target != CustomerNo_Opened)
                Close(CustomerNo_Opened);

            if (target != null)
            {
                Open(target);
            }
        }

        // TextBoxにフォーカスを当てる
        void FocusControl(Border target)
        {
            if (target == ProductSelection_Opened)
            {
                // The lookup is queued at ApplicationIdle priority and Invoke waits for it, so
                // pending higher-priority work, including layout of the just-shown product list,
                // runs before the visual tree is searched.
                this.Dispatcher.Invoke((Action)(() =>
                {
                    Panel panel = VisualTreeUtility.GetItemsPanel(this.ProductButtons);
                    if (panel == null)
                        return;
                    // If no items panel or button is found, focus is left unchanged.
                    Button btn = VisualTreeUtility.GetVisualChild<Button>(panel);
                    if (btn == null)
                        return;

                    btn.Focus();
                }), System.Windows.Threading.DispatcherPriority.ApplicationIdle, null);
            }
            if (target == ObtatoRegistryNo_Opened)
            {
                txtObtatoRegistryNo.Focus();
            }
            if (target == ObtainedFromSelection_Opened)
            {
                // The place-of-purchase section always starts on btnFromObtatoStore.
                btnFromObtatoStore.Focus();
            }
            if (target == SerialNo_Opened)
            {
                txtSerialNo.Focus();
            }
            if (target == CustomerNo_Opened)
            {
                txtCustomerNo.Focus();
            }
        }

        // 表示する
        void Open(Border target)
        {
            // For the matching section the _Closed element is collapsed and the _Opened one shown,
            // and Close does the reverse; a Border that is none of the five _Opened elements
            // changes nothing.
            if (target == ProductSelection_Opened)
            {
                ProductSelection_Closed.Visibility = Visibility.Collapsed;
                ProductSelection_Opened.Visibility = Visibility.Visible;
            }
            if (target == ObtatoRegistryNo_Opened)
            {
                ObtatoRegistryNo_Closed.Visibility = Visibility.Collapsed;
                ObtatoRegistryNo_Opened.Visibility = Visibility.Visible;
            }
            if (target == ObtainedFromSelection_Opened)
            {
                ObtainedFromSelection_Closed.Visibility = Visibility.Collapsed;
                ObtainedFromSelection_Opened.Visibility = Visibility.Visible;
            }
            if (target == SerialNo_Opened)
            {
                SerialNo_Closed.Visibility = Visibility.Collapsed;
                SerialNo_Opened.Visibility = Visibility.Visible;
            }
            if (target == CustomerNo_Opened)
            {
                CustomerNo_Closed.Visibility = Visibility.Collapsed;
                CustomerNo_Opened.Visibility = Visibility.Visible;
            }
        }

        // 閉じる
        void Close(Border target)
        {
            if (target == ProductSelection_Opened)
            {
                ProductSelection_Closed.Visibility = Visibility.Visible;
                ProductSelection_Opened.Visibility = Visibility.Collapsed;
            }
            if (target == ObtatoRegistryNo_Opened)
            {
                ObtatoRegistryNo_Closed.Visibility = Visibility.Visible;
                ObtatoRegistryNo_Opened.Visibility = Visibility.Collapsed;
            }
            if (target == ObtainedFromSelection_Opened)
            {
                ObtainedFromSelection_Closed.Visibility = Visibility.Visible;
                ObtainedFromSelection_Opened.Visibility = Visibility.Collapsed;
            }
            if (target == SerialNo_Opened)
            {
                SerialNo_Closed.Visibility = Visibility.Visible;
                SerialNo_Opened.Visibility = Visibility.Collapsed;
            }
            if (target == CustomerNo_Opened)
            {
                CustomerNo_Closed.Visibility = Visibility.Visible;
                CustomerNo_Opened.Visibility = Visibility.Collapsed;
            }
        }

        #endregion

        // shift + tab キー押下時は True
        bool IsShiftTabKeyDown()
        {
            // Reads the live keyboard state, so it reports whether Tab and Shift are held at the
            // moment the focus change is handled.
            return (Keyboard.IsKeyDown(Key.Tab)
                && (Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift) ? true : false;
        }

        #region ### 直前にフォーカスが当たっていたTextBoxを検証する ###

        void ValidateLostForcusTextBox()
        {
            if (_lostForcusTextBox == null)
                return;

            // Only an incomplete box is registered here, because a completed box already ran its
            // register command from its IsInputCompletedChanged handler.
            if (_lostForcusTextBox.IsInputCompleted == false)
            {
                if (_lostForcusTextBox == txtObtatoRegistryNo)
                {
                    RelayCommand registerCommand = _vm.RegisterObtatoRegistryNoCommand;  // RelayCommandクラス（ICommand拡張）
                    if (registerCommand.CanExecute(null))
                    {
                        registerCommand.Execute(null);
                    }
                }
                else if (_lostForcusTextBox == txtSerialNo)
                {
                    RelayCommand registerCommand = _vm.RegisterSerialNoCommand;  // RelayCommandクラス（ICommand拡張）
                    if (registerCommand.CanExecute(null))
                    {
                        registerCommand.Execute(null);
                    }
                }
                else if (_lostForcusTextBox == txtCustomerNo)
                {
                    RelayCommand registerCommand = _vm.RegisterCustomerNoCommand;  // RelayCommandクラス（ICommand拡張）
                    if (registerCommand.CanExecute(null))
                    {
                        registerCommand.Execute(null);
                    }
                }
            }

            // Cleared in every case, including when no box matched, so the same focus loss is
            // never validated twice.
            _lostForcusTextBox = null;
        }

        #endregion
    }
}
