/*
 * Shows the installed update modules. In code, its only behaviour is letting the user move the
 * window by dragging its header.
 */
using System.Windows;
using Obtato.YmWorkflow.UpdateFireworks;
using Obtato.YmUtil;

namespace Obtato.YmUpdate
{
    /// <summary>
    /// インストール済み製品アップデートモジュールリスト表示画面を提供します。
    /// </summary>
    public partial class InstalledModuleWindow : Window
    {

        /// <summary>
        /// <see cref = "InstalledModuleWindow"/> クラスのインスタンスを初期化します。
        /// </summary>
        public InstalledModuleWindow()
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

    }

}
