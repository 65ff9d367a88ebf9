/*
 * Lets the user choose which update modules are displayed. All and None set IsVisible on every
 * list item. OK calls Commit on each item and then commits the view model's hidden-module list.
 * Cancel calls Rollback on each item. Every button skips items that are not
 * EditableDisplayModuleInfo, and only OK and Cancel decide whether the item changes are committed
 * or rolled back.
 */
using System.Windows;
using System.Windows.Controls;
using Obtato.YmWorkflow.UpdateFireworks;
using Obtato.YmUtil;
using Obtato.IxroTo.Log;

namespace Obtato.YmUpdate
{
    /// <summary>
    /// 非表示製品アップデートモジュールリスト表示編集を提供します。
    /// </summary>
    public partial class EditDisplayListWindow : Window
    {

        /// <summary>
        /// <see cref = "EditDisplayListWindow"/> クラスのインスタンスを初期化します。
        /// </summary>
        public EditDisplayListWindow()
        {
            this.InitializeComponent();
            this.Initialize();
        }


        /// <summary>
        /// ウィンドウを初期化します。
        /// </summary>
        private void Initialize()
        {
            // The preview event tunnels, so DragMove starts before elements inside the header
            // handle the press.
            this.header.PreviewMouseLeftButtonDown += (a, e) => { this.DragMove(); };
        }


        /// <summary>
        /// Allボタンが押されたときに実行されます。
        /// </summary>
        /// <param name = "sender">センダー</param>
        /// <param name = "e">イベントデータ</param>
        private void AllShowButton_Click(object sender, RoutedEventArgs e)
        {
            foreach (var item in this.list.Items)
            {
                // The as-cast yields null for items of any other type, and those items are left
                // untouched.
                var module = item as EditableDisplayModuleInfo;
                if (module != null)
                {
                    module.IsVisible = true;
                }
            }
        }

        /// <summary>
        /// Noneボタンが押されたときに実行されます。
        /// </summary>
        /// <param name = "sender">センダー</param>
        /// <param name = "e">イベントデータ</param>
        private void AllHideButton_Click(object sender, RoutedEventArgs e)
        {
            foreach (var item in this.list.Items)
            {
                var module = item as EditableDisplayModuleInfo;
                if (module != null)
                {
                    module.IsVisible = false;
                }
            }
        }

        /// <summary>
        /// OKが押されたときに実行されます。
        /// </summary>
        /// <param name = "sender">センダー</param>
        /// <param name = "e">イベントデータ</param>
        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            foreach (var item in this.list.Items)
            {
                var module = item as EditableDisplayModuleInfo;
                if (module != null)
                {
                    // Every item is committed before the view model's list commit below, so that
                    // commit runs against already committed items.
                    module.Commit();
                }
            }
            // DataContext is cast directly, so a data context of any other type throws
            // InvalidCastException here.
            var viewModel = (UpdateModuleViewModel)this.DataContext;
            viewModel.CommitHiddenModuleList();
            this.DialogResult = true;
            this.Close();
        }

        /// <summary>
        /// Cancelが押されたときに実行されます。
        /// </summary>
        /// <param name = "sender">センダー</param>
        /// <param name = "e">イベントデータ</param>
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            foreach (var item in this.list.Items)
            {
                var module = item as EditableDisplayModuleInfo;
                if (module != null)
                {
                    module.Rollback();
                }
            }
            // In WPF, setting DialogResult on a window opened with ShowDialog closes it and
            // returns false to the caller, so no explicit Close is needed.
            this.DialogResult = false;
        }

    }

}
