/*
 * Base for launcher view models. It keeps the main window view model and has derived classes build
 * their commands. Processes start through ExecProcess, which asks ProcessStartLimitter first; on
 * an unexpected failure it shows an error dialog and then rethrows.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using Obtato.MessageCenter.Client.View;

namespace Obtato.MessageCenter.Client.ViewModel
{
    /// <summary>
    /// ランチャー部分用ベースViewModel
    /// </summary>
    abstract class LauncherViewModelBase : INotifyPropertyChanged
    {
        /// <summary>
        /// コマンド初期化
        /// </summary>
        protected abstract void InitializeCommands();

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="mainViewModel">メインの設定窓ViewModel</param>
        protected LauncherViewModelBase(InformationWindowViewModel mainViewModel)
        {
            // MainViewModel is set before InitializeCommands runs, so overrides may use it; they
            // run before the derived constructor body does.
            this.MainViewModel = mainViewModel;

            this.InitializeCommands();
        }

        /// <summary>
        /// メイン窓VM取得
        /// </summary>
        protected InformationWindowViewModel MainViewModel { get; private set; }

        /// <summary>
        /// プロパティ変更時発火イベント
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        
        /// <summary>
        /// プロパティ変更時発火
        /// </summary>
        /// <param name="propertyName">プロパティ名</param>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// 指定したプロセス起動
        /// </summary>
        /// <param name="info">プロセス情報</param>
        /// <returns></returns>
        protected virtual bool ExecProcess(ProcessStartInfo info)
        {
            try
            {
                if (!ProcessStartLimitter.Instance.CanStartProcess(info))
                {
                    return false;
                }

                // The using disposes the returned Process object at once; this releases only the
                // handle, and the started program keeps running.
                using (Process.Start(info))
                {
                }

                return true; // プロセスを起動できた場合
            }
            catch (Exception ex)
            {
                Win32Exception wex = ex as Win32Exception;
                // Error code 1223 is taken as a user cancel and returns false without the dialog.
                // Any other failure shows the dialog and then rethrows to the caller.
                if (wex != null && 1223 == wex.NativeErrorCode)
                {
                    return false; // プロセス起動前にユーザーキャンセルした場合
                }

                this.ShowAppExecErrorDialog();
                throw;
            }
        }

        /// <summary>
        /// アプリ起動時にエラーが発生した旨のダイアログを表示させる
        /// </summary>
        private void ShowAppExecErrorDialog()
        {
            AppExecErrorDialog dialog = new AppExecErrorDialog();
            dialog.Owner = (System.Windows.Window)this.MainViewModel.Host.WindowManager.Window;

            // IsShowSubDialog is true only while the modal ShowDialog call blocks, and the dialog
            // is owned by the main window.
            this.MainViewModel.IsShowSubDialog = true;
            dialog.ShowDialog();
            this.MainViewModel.IsShowSubDialog = false;
        }
    }
}
