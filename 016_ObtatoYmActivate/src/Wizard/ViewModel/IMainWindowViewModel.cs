using Obtato.YmActivate.Mvvm;
using Obtato.YmActivate.Wizard.Model;
using Obtato.YmActivate.Wizard.View;
using Obtato.YmActivate.Wizard.ViewModel.Dialog;

namespace Obtato.YmActivate.Wizard.ViewModel
{
    /// <summary>
    /// メインウィンドウのビューモデルが実装するインターフェイス
    /// </summary>
    public interface IMainWindowViewModel
    {
        /// <summary>
        /// ビューを取得
        /// </summary>
        MainWindowView View { get; }

        /// <summary>
        /// 現在のコンテンツページのビューモデルを設定
        /// </summary>
        ContentPageViewModelBase CurrentPageViewModel { set; }

        /// <summary>
        /// 現在のダイアログのビューモデルを設定
        /// </summary>
        DialogViewModelBase DialogViewModel { set; }

        /// <summary>
        /// 全体ウィンドウを閉じるコマンド
        /// </summary>
        RelayCommand CloseCommand { get; }

        /// <summary>
        /// ウィザードの状態を封入したコンテキストを取得
        /// </summary>
        WizardContext Context { get; }

        /// <summary>
        /// ウィンドウ全体の有効状態を設定
        /// </summary>
        bool IsEnabled { set; }

        /// <summary>
        /// ウィンドウ全体のマウスカーソルをビジー状態にするかどうかを設定
        /// </summary>
        bool IsWaitCursor { set; }

        /// <summary>
        /// メッセージバーの内容を設定
        /// </summary>
        /// <param name="type">メッセージの種別</param>
        /// <param name="message">メッセージ本文</param>
        void SetMessageBar(MessageType type, string message);

        /// <summary>
        /// メッセージバーをクリア
        /// </summary>
        void ClearMessageBar();

        /// <summary>
        /// ウィンドウを閉じる
        /// </summary>
        void CloseWindow();
    }
}
