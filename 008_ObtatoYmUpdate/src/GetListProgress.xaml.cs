using System;
using System.Windows;
using System.Windows.Threading;

namespace Obtato.YmUpdate
{
    /// <summary>
    /// 利用可能なモジュールリストの取得状態ダイアログを表します。
    /// </summary>
    public partial class GetListProgress : Window
    {

        /// <summary>
        /// isLodeフラグ
        /// </summary>
        private bool isLoaded;

        /// <summary>
        /// isCloseフラグ
        /// </summary>
        private bool isCloseLock = true;

        /// <summary>
        /// メソッド
        /// </summary>
        private Delegate method;

        /// <summary>
        /// パラメーター
        /// </summary>
        private object[] parameters;


        /// <summary>
        /// <see cref = "GetListProgress"/> クラスのインスタンスを初期化します。
        /// </summary>
        public GetListProgress()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// <see cref = "GetListProgress"/> クラスのインスタンスを初期化します。
        /// </summary>
        /// <param name = "method">呼び出し元のメソッド</param>
        /// <param name = "parameters">メソッドに含まれる引数のリスト</param>
        public GetListProgress(Delegate method, params object[] parameters)
            : this()
        {
            this.method = method;
            this.parameters = parameters;
            this.Initialize();
        }

        /// <summary>
        /// 状態ダイアログのクローズを解除します。
        /// </summary>
        public void UnlockClose()
        {
            this.isCloseLock = false;
        }


        /// <summary>
        /// ダイアログを初期化します。
        /// </summary>
        private void Initialize()
        {
            this.header.PreviewMouseLeftButtonDown += (a, e) => { this.DragMove(); };
        }


        /// <summary>
        /// ウィンドウがロードされたときに実行されます。
        /// </summary>
        /// <param name = "sender">センダー</param>
        /// <param name = "e">イベント引数</param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!this.isLoaded)
            {
                this.Topmost = false;
                this.Activate();

                if (this.method != null)
                {
                    this.method.DynamicInvoke(this.parameters);
                }
                this.isLoaded = true;
            }
        }

        /// <summary>
        /// ウィンドウがクローズしようとしているときに実行されます。
        /// </summary>
        /// <param name = "sender">センダー</param>
        /// <param name = "e">イベント引数</param>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            e.Cancel = this.isCloseLock;
        }

    }

}
