/*
 * Starts launcher products and the file-sharing app, and opens FAQ pages. Offline products start
 * as local processes through ExecProcess, while online products open their URL in a browser
 * window, with authentication when logged in. Each successful start writes a maintenance log and
 * an operation log whose code comes from the selected product tab. The WithLogging commands first
 * write an extra product operation log and then call the same start method. ExecFaq works out a
 * FAQ URL from the product code and grade, or from the online product code.
 */
using System;
using System.Diagnostics;
using System.Text;
using Obtato.CommonApp.CCProxy.Communication.ExternalExecute.Common;
using Obtato.MessageCenter.Client.Files;
using Obtato.MessageCenter.Client.Log;
using Obtato.MessageCenter.Client.Model;
using Obtato.MessageCenter.Client.Model.Launcher;
using Obtato.MessageCenter.Client.Properties;
using Obtato.MessageCenter.Client.Ymc.OpeLog;
using Obtato.MessageCenter.Common;

namespace Obtato.MessageCenter.Client.ViewModel
{
    /// <summary>
    /// 個別弥生製品起動分を表す ViewModel
    /// </summary>
    class ProductLauncherViewModel : LauncherViewModelBase
    {
        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="mainViewModel">メインのViewModel</param>
        public ProductLauncherViewModel(InformationWindowViewModel mainViewModel)
            : base(mainViewModel)
        {
        }

        /// <summary>
        /// 弥生製品起動コマンド
        /// </summary>
        public virtual DelegateCommand<object> ExecObtatoProductCommand
        {
            // Set once in InitializeCommands; takes a LauncherInfo parameter and starts it without
            // the extra operation log.
            get;
            private set;
        }

        /// <summary>
        /// 弥生製品起動コマンド（ログ付）
        /// </summary>
        public virtual DelegateCommand<object> ExecObtatoProductWithLoggingCommand
        {
            // Same start as ExecObtatoProductCommand, preceded by an operation log whose code
            // IsHomeView chooses.
            get;
            private set;
        }

        /// <summary>
        /// 弥生ドライブ起動コマンド
        /// </summary>
        public virtual DelegateCommand ExecObtatoDriveCommand
        {
            // Starts the file-sharing app from a folder beside the startup path; takes no
            // parameter.
            get;
            private set;
        }

        /// <summary>
        /// 弥生ドライブ起動コマンド（ログ付）
        /// </summary>
        public virtual DelegateCommand ExecObtatoDriveWithLoggingCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// サポートFAQ起動コマンド
        /// </summary>
        public virtual DelegateCommand<object> ExecSupportCommnad
        {
            // Takes a LauncherInfo and opens the FAQ page that ExecFaq derives for it.
            get;
            private set;
        }

        /// <summary>
        /// コマンドの初期化
        /// </summary>
        protected override void InitializeCommands()
        {
            // Called from the base constructor, so these properties are set before this class's
            // own constructor body runs.
            this.ExecObtatoProductCommand = new DelegateCommand<object>(this.ExecObtatoProduct);
            this.ExecObtatoProductWithLoggingCommand = new DelegateCommand<object>(this.ExecObtatoProductWithLogging);
            this.ExecObtatoDriveCommand = new DelegateCommand(this.ExecObtatoDrive);
            this.ExecObtatoDriveWithLoggingCommand = new DelegateCommand(this.ExecObtatoDriveWithLogging);
            this.ExecSupportCommnad = new DelegateCommand<object>(this.ExecFaq);
        }

        /// <summary>
        /// 指定した実行ファイルパスがすでに起動しているか確認
        /// </summary>
        /// <param name="path">実行ファイルパス</param>
        /// <returns>true - パスのファイルが起動済み</returns>
        private bool IsProcessStarted(string path)
        {
            try
            {
                // Processes are found by file name without extension and then matched on the full
                // module path. For example, a path ending in app.exe checks every running app
                // process and is true only for one started from exactly that path.
                Process[] processes = Process.GetProcessesByName(System.IO.Path.GetFileNameWithoutExtension(path));
                try
                {
                    foreach (Process p_conduit in processes)
                    {
                        if (p_conduit.MainModule.FileName == path)
                        {
                            return true;
                        }
                    }

                    return false;
                }
                finally
                {
                    foreach (Process p in processes)
                    {
                        p.Dispose();
                    }
                }
            }
            catch
            {
                // Any exception while listing processes or reading a module path makes the check
                // report false, as if nothing were running.
                return false;
            }
        }

        /// <summary>
        /// ホームタブが選択されているか
        /// </summary>
        public bool IsHomeView
        {
            get
            {
                // No selected product tab means the home view is showing; the logging commands use
                // this to pick their log code.
                return (this.MainViewModel.ProductTabSelector.SelectedItem == null);
            }
        }

        /// <summary>
        /// 弥生製品起動ログ付きコマンド実行
        /// </summary>
        /// <param name="launcher">起動情報</param>
        protected virtual void ExecObtatoProductWithLogging(object source)
        {
            // A source that is not a LauncherInfo is ignored, so neither the log nor the start
            // happens.
            LauncherInfo launcher = source as LauncherInfo;
            if (launcher == null)
            {
                return;
            }

            // 弥生製品操作ログ（DBに対して格納するログは、してみてログを弥生製品操作ログとする）
            OpeLogger18.Instance.WriteProductOperationLog(IsHomeView ? "DMP010-010" : "DMP050-010", launcher);

            // The start runs after the log is written, so the log stays even if the start then
            // fails.
            this.ExecObtatoProduct(source);
        }

        /// <summary>
        /// 弥生製品起動コマンド実行
        /// </summary>
        /// <param name="launcher">起動情報</param>
        protected virtual void ExecObtatoProduct(object source)
        {
            // エラーログ用に起動パスを保持しておく
            String launcherPath = String.Empty;

            try
            {
                // If source is not a LauncherInfo, launcher is null and reading Generation throws
                // into the outer catch, which only logs.
                LauncherInfo launcher = source as LauncherInfo;
                
                // オフライン版製品を判別
                if (launcher.Generation != ObtatoGeneration.Online)
                {
                    // オフライン版の場合

                    // 起動プロセス情報
                    ProcessStartInfo ps = new ProcessStartInfo();
                    // Assigned before any step that can throw, so the outer catch can report which
                    // path failed; online launches leave it empty.
                    launcherPath = launcher.ProductPath;
                    
                    // ワーキングディレクトリは起動プログラムの存在するディレクトリ
                    ps.WorkingDirectory = System.IO.Path.GetDirectoryName(launcherPath);

                    // 起動対象パス
                    ps.FileName = launcherPath;
                    
                    //起動前に同じプロセスが動いているか確認
                    bool isStartedBefore = this.IsProcessStarted(launcherPath);

                    // 弥生オンライン以外の起動を行う
                    if (this.ExecProcess(ps))
                    {
                        // Reached only when ExecProcess returns true; a refused or cancelled start
                        // writes no log and leaves the window flag alone.
                        StringBuilder sb = new StringBuilder();
                        sb.AppendFormat("弥生製品（{0}）を起動しました。", launcherPath);
                        Logger.Instance.Info(new MaintenanceCode(61408, 6), sb.ToString());
                        
                        int code;
                        try
                        {
                            // On the home view SelectedItem is null, so reading Code throws and
                            // the code falls back to 9009; on a product tab it is that tab's code.
                            code = this.MainViewModel.ProductTabSelector.SelectedItem.Code;
                        }
                        catch
                        {
                            code = 9009;
                        }

                        // 設定が有効かつ、製品が起動前だった場合はウィンドウのアクティブ化をスキップする
                        try
                        {
                            // isStartedBefore was taken before the launch, so it tells whether
                            // this exact executable was already running. For example, with
                            // ShowWindow on and no prior instance, IsSkipWindowActive becomes
                            // true, while an existing instance leaves it unchanged. Errors reading
                            // the setting are ignored.
                            if (ConfigFile.Instance.ProductStart.ShowWindow && !isStartedBefore)
                            {
                                this.MainViewModel.IsSkipWindowActive = true;
                            }
                        }
                        catch
                        {
                        }

                        // 弥生製品操作ログ
                        OpeLogger.Instance.LaunchObtatoProduct(code, LaunchProductType.ObtatoProduct);
                    }
                }
                else
                {
                    // 弥生オンライン（弥生オンラインの場合、launcher.ProductPath は空白）
                    LauncherInfoOnline onLineLauncher = (LauncherInfoOnline)launcher;
                    
                    // オンライン版製品を起動できるか（ログインしているか）
                    if (Obtato.CommonApp.CCProxy.Communication.Communicate.AppModel.Singleton.IsLoggedIn)
                    {
                        // ログインしている場合
                        try
                        {
                            // OLの契約状態チェック
                            bool checkContract = launcher.Code == -8050;

                            // 弥生オンラインのトップ画面を表示する
                            this.MainViewModel.ShowWebWithAuth.Execute(
                                this.MainViewModel.Host.WindowManager.WindowHandle,
                                onLineLauncher.ProductUrl,
                                false,
                                checkContract);
                            
                            // Logged only after ShowWebWithAuth returns without throwing. That
                            // call gets the main window handle, and checkContract is true only for
                            // code -8050; for example, -8000 opens without it.
                            StringBuilder sb = new StringBuilder();
                            sb.AppendFormat("弥生オンライン製品（{0}）を起動しました。", onLineLauncher.ProductUrl);
                            Logger.Instance.Info(new MaintenanceCode(61408, 6), sb.ToString());

                            int code;
                            try
                            {
                                // Same fallback as the offline branch: 9009 when no product tab is
                                // selected.
                                code = this.MainViewModel.ProductTabSelector.SelectedItem.Code;
                            }
                            catch
                            {
                                code = 9009;
                            }

                            // 弥生製品操作ログ
                            OpeLogger.Instance.LaunchObtatoProduct(code, LaunchProductType.ObtatoProduct);
                            
                        }
                        catch (Exception ex)
                        {
                            // Failures in the logged-in path are logged and swallowed, so
                            // OpenProductCommand still runs.
                            Logger.Instance.Error(new MaintenanceCode(61405, 2001), Properties.Resources.L61405_2001, ex);
                        }
                    }
                    else
                    {
                        // ログインしていない場合
                        ShowWebUtility.ShowWeb(
                            onLineLauncher.ProductUrl,
                            61405,                   // 起動失敗は代表して Ymc起動(InformationWindowからの起動要求含む) とする
                            2001,
                            Properties.Resources.L61405_2001
                            );
                    }
                }

                // MainWindow側でログイン状態を見ているため、ココでチェック
                this.MainViewModel.OpenProductCommand.Execute(launcher.Code);
            }
            catch (Exception ex)
            {
                // エラーログを表示
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                // Catches anything not handled above: a failed cast to LauncherInfoOnline, an
                // exception ExecProcess rethrows after its dialog, or one from OpenProductCommand.
                // The parameter line shows launcherPath, which is empty for online products.
                sb.AppendLine("弥生製品の起動に失敗しました。");
                sb.AppendFormat("パラメーター：{0}", launcherPath);

                Logger.Instance.Error(new MaintenanceCode(61408, 2006), sb.ToString(), ex);
            }
        }

        /// <summary>
        /// 弥生ドライブ起動ログ付きコマンド
        /// </summary>
        protected virtual void ExecObtatoDriveWithLogging()
        {
            // On the home view SelectedItem is null, and that null is passed on to the operation
            // log as it is.
            LauncherInfo launcher = this.MainViewModel.ProductTabSelector.SelectedItem;

            // 弥生製品操作ログ（DBに対して格納するログは、してみてログを弥生製品操作ログとする）
            OpeLogger18.Instance.WriteProductOperationLog(IsHomeView ? "DMP010-020" : "DMP050-020", launcher);

            // The log comes first, so it is written even if the start fails.
            this.ExecObtatoDrive();
        }

        /// <summary>
        /// 弥生ドライブ起動コマンド実行
        /// </summary>
        protected virtual void ExecObtatoDrive()
        {
            try
            {
                // 起動プロセス情報
                string YmStartupPath = this.MainViewModel.CommonModuleData.YmStartupInfo.StartupPath;
                ProcessStartInfo ps = new ProcessStartInfo();
                // The target is a sibling folder named yd beside the startup folder. Path.Combine
                // only appends, so a startup path P gives P\..\yd as the working directory and
                // P\..\yd\ObtatoDrive.exe as the file. The .. segment is resolved when the path
                // is used.
                YmStartupPath = System.IO.Path.Combine(YmStartupPath, "..\\yd");

                // ワーキングディレクトリは起動プログラムの存在するディレクトリ
                ps.WorkingDirectory = YmStartupPath;

                // 起動対象パス
                ps.FileName = System.IO.Path.Combine(YmStartupPath, "ObtatoDrive.exe");

                // 弥生ドライブを起動する
                if (this.ExecProcess(ps))
                {
                    // Logged only when ExecProcess returns true; a start refused by the limiter or
                    // cancelled by the user writes nothing.
                    StringBuilder sb = new StringBuilder();
                    sb.Append("「弥生ドライブ」を起動しました。");
                    Logger.Instance.Info(new MaintenanceCode(61408, 7), sb.ToString());

                    int code;
                    try
                    {
                        // Falls back to 9009 when no product tab is selected, as in
                        // ExecObtatoProduct.
                        code = this.MainViewModel.ProductTabSelector.SelectedItem.Code;
                    }
                    catch
                    {
                        code = 9009;
                    }

                    // 弥生ドライブ起動ログ
                    OpeLogger.Instance.LaunchObtatoProduct(code, LaunchProductType.ObtatoDrive);
                }
            }
            catch (Exception ex)
            {
                // 起動処理中に例外が発生した場合は、エラーメッセージをログに残す
                StringBuilder sb = new StringBuilder();
                // Exceptions that ExecProcess rethrows after its own error dialog end here; they
                // are logged with the exception and not rethrown.
                sb.Append("「弥生ドライブ」の起動に失敗しました。");
                Logger.Instance.Info(new MaintenanceCode(61408, 2007), sb.ToString(), ex);

                //ユーザーにエラーダイアログを表示しない
            }

        }

        /// <summary>
        /// サポートFAQコマンド実行
        /// </summary>
        /// <param name="source">LauncherInfo</param>
        private void ExecFaq(object source)
        {
            try
            {
                //クリックされたプロダクトの情報を取得
                LauncherInfo launcher = source as LauncherInfo;
                // If source is not a LauncherInfo, launcher is null and this check throws into the
                // catch below, which logs it.
                if (launcher.Generation != Client.Model.ObtatoGeneration.Online)
                {
                    //オフライン製品

                    int productId = launcher.Code / 1000;      //プロダクトID（1= 会計、2= 販売、3= 給与、4= 顧客、5= 請求）
                    // The product comes from the thousands and above, the edition from the last
                    // digit. For example, code 1230 gives productId 1 and editionId 0, so
                    // FAQURL_Aoiro is chosen. Code 2015 gives productId 2 and edition 5, so the
                    // URL depends on the grade.
                    int editionId = launcher.Code % 10;                             //エディション（0 = 個別）
                    // The dictionary lookup throws if the code has no entry; this happens before
                    // the operation log below, so in that case only the error is logged.
                    CustomProductGrade grade = MainViewModel.ProductTabData.ProductInformationDictionary[launcher.Code].ProductGrade;    //グレード（無印、Pro、etc...）
                    // url stays null when no case matches, such as a grade missing from an inner
                    // switch or a productId outside 1 to 5. Then no page opens, but the operation
                    // log below is still written.
                    string url = null;


                    // 弥生製品操作ログ（DBに対して格納するログは、してみてログを弥生製品操作ログとする）
                    OpeLogger18.Instance.WriteProductOperationLog("DMP050-080", launcher);

                    //プロダクトIDをチェックしてURLを取得
                    switch (productId)
                    {
                        case 1:
                            // 青色申告
                            if (editionId == 0)
                            {
                                url = MainViewModel.UrlManager.FAQURL_Aoiro;
                            }
                            else
                            {
                                //会計
                                switch (grade)
                                {
                                    // Only these five grades have a URL for productId 1 with a
                                    // non-zero edition; any other grade leaves url null.
                                    case CustomProductGrade.Std:
                                        url = MainViewModel.UrlManager.FAQURL_Kaikei_std;
                                        break;
                                    case CustomProductGrade.Pro:
                                        url = MainViewModel.UrlManager.FAQURL_Kaikei_pro;
                                        break;
                                    case CustomProductGrade.Pro2U:
                                        url = MainViewModel.UrlManager.FAQURL_Kaikei_pro2U;
                                        break;
                                    case CustomProductGrade.NW:
                                        url = MainViewModel.UrlManager.FAQURL_Kaikei_NW;
                                        break;
                                    case CustomProductGrade.AE:
                                        url = MainViewModel.UrlManager.FAQURL_Kaikei_AE;
                                        break;
                                }
                            }
                            break;

                        case 2:
                            //販売
                            switch (grade)
                            {
                                // productId 2 chooses by grade alone, with no edition check; Pro5U
                                // appears here but not under productId 1.
                                case CustomProductGrade.Std:
                                    url = MainViewModel.UrlManager.FAQURL_Hanbai_std;
                                    break;
                                case CustomProductGrade.Pro:
                                    url = MainViewModel.UrlManager.FAQURL_Hanbai_pro;
                                    break;
                                case CustomProductGrade.Pro2U:
                                    url = MainViewModel.UrlManager.FAQURL_Hanbai_pro2U;
                                    break;
                                case CustomProductGrade.Pro5U:
                                    url = MainViewModel.UrlManager.FAQURL_Hanbai_pro5U;
                                    break;
                                case CustomProductGrade.NW:
                                    url = MainViewModel.UrlManager.FAQURL_Hanbai_NW;
                                    break;
                            }
                            break;

                        case 3:
                            // 個別のIDであれば大給与、そうでないならペイロールに
                            if (editionId == 0)
                            {
                                // Edition 0 picks FAQURL_Kyuyo and any other last digit picks
                                // FAQURL_Payroll; for example, code 3001 goes to FAQURL_Payroll.
                                url = MainViewModel.UrlManager.FAQURL_Kyuyo;
                            }
                            else
                            {
                                url = MainViewModel.UrlManager.FAQURL_Payroll;
                            }
                            break;


                        case 4:
                            // productIds 4 and 5 each have one URL whatever the edition or grade.
                            url = MainViewModel.UrlManager.FAQURL_Kokyaku;
                            break;

                        case 5:
                            url = MainViewModel.UrlManager.FAQURL_Seikyu;
                            break;
                    }

                    // A null or empty URL opens nothing and writes no error.
                    if (!string.IsNullOrEmpty(url))
                    {
                        //FAQページを表示する
                        ShowWebHelpByUrl f = new ShowWebHelpByUrl();

                        // ウィンドウをモーダルにしないため、メインウィンドウ等にする
                        IntPtr handle = Process.GetCurrentProcess().MainWindowHandle;

                        // MainWindowHandle is IntPtr.Zero if the process has no main window at
                        // that moment.
                        f.Execute(handle, url);
                    }
                }
                else
                {
                    // オンライン製品の場合
                    this.ExcOnlineFaq(launcher);
                }
            }
            catch (Exception ex)
            {
                // Any failure in the lookup or display ends here: it is logged, and the user sees
                // nothing.
                Logger.Instance.Error(new MaintenanceCode(61405, 2001), Resources.L61405_2001, ex);
            }
        }

        /// <summary>
        /// オンライン版のFAQを表示する
        /// </summary>
        /// <param name="launcher">クリックされた製品情報</param>
        private void ExcOnlineFaq(LauncherInfo launcher)
        {
            // Unlike the offline path in ExecFaq, no operation log is written for online products.
            // url stays null for -8060 and for any code not listed, and then nothing opens.
            string url = null;

            // 製品コードの判定を行う
            switch (launcher.Code)
            {
                case -8000:    // 会計
                    url = this.MainViewModel.UrlManager.FAQURL_KaikeiOL;
                    break;
                case -8010:     // 青色
                    url = this.MainViewModel.UrlManager.FAQURL_AoiroOL;
                    break;
                case -8020:  // 白色
                    url = this.MainViewModel.UrlManager.FAQURL_ShiroiroOL;
                    break;
                case -8030:   // ペイロール
                    url = this.MainViewModel.UrlManager.FAQURL_PayrollOL;
                    break;
                case -8040:    // NXペイロール
                    url = this.MainViewModel.UrlManager.FAQURL_NxPayrollOL;
                    break;
                case -8070:     // NXスタンダード給与
                    url = this.MainViewModel.UrlManager.FAQURL_NxPayrollStandard;
                    break;
                case -8060:  // 会計アクションタスク
                    // FAQなし
                    url = null;
                    break;
                case -8050:    // Misoca
                    // Code -8050 is also the one for which ExecObtatoProduct asks ShowWebWithAuth
                    // to check the contract.
                    url = this.MainViewModel.UrlManager.FAQURL_Misoca;
                    break;
                case -8080:  // NX会計
                    url = this.MainViewModel.UrlManager.FAQURL_NxKaikeiOL;
                    break;
                case -8090:    // NX販売
                    url = this.MainViewModel.UrlManager.FAQURL_NxCommerceOL;
                    break;
                case -8100: // NX経費精算
                    url = this.MainViewModel.UrlManager.FAQURL_NxExpenseOL;
                    break;
                case -8110: // NX証憑管理
                    url = this.MainViewModel.UrlManager.FAQURL_NxVouchersOL;
                    break;
            }

            if (!string.IsNullOrEmpty(url))
            {
                //FAQページを表示する
                ShowWebHelpByUrl f = new ShowWebHelpByUrl();

                // ウィンドウをモーダルにしないため、メインウィンドウ等にする
                IntPtr handle = Process.GetCurrentProcess().MainWindowHandle;

                // Same display path as the offline FAQ in ExecFaq, using the current process's
                // main window handle.
                f.Execute(handle, url);
            }
        }

    }
}
