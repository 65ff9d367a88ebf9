/*
 * Starts or resumes the accounting DT for one service contract and keeps the server lock and the
 * local config file in step with it. Main runs the checks, clears any stale resume-edit record,
 * then takes one of two paths. If no local period record exists, it gets the audit periods (asking
 * for a settlement date first if needed), lets the user pick a period and calls StartAudit. If a
 * record exists, it calls ResumeAudit. Dialogs run through InvokeFunction/InvokeAction with the
 * progress view closed. Any OLRenkeiDataView returned is kept in viewData and raised through
 * OnUpdate at the end.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Obtato.Drive.OLRenkei.Interface;
using Obtato.Drive.OLRenkei.Interface.DTO;
using Obtato.MessageCenter.Client.OLRenkei.Model;
using Obtato.MessageCenter.Client.Properties;
using Obtato.MessageCenter.Client.View.OpenData;
using Obtato.MessageCenter.Client.View.OpenData.AuditPeriodDialog;
using Obtato.MessageCenter.Client.ViewModel.OpenData;
using Obtato.MessageCenter.Client.ViewModel.OpenData.AuditPeriodDialog;

namespace Obtato.MessageCenter.Client.OLRenkei
{
    /// <summary>
    /// 会計DT起動
    /// </summary>
    public class Open : OLRenkeiFunc
    {
        //ログイン情報
        private LoginInfo loginInfo;
        //データビュー
        protected OLYDData viewData;
        /// <summary>
        /// Set in the constructor, then overwritten in Main with Common.Instance.DtVersion, so
        /// every API call uses the refreshed value.
        /// </summary>
        private string DtVersion { get; set; }
        /// <summary>
        /// Contract key for every ObtatoDriveApi call and config-file lookup, copied once from
        /// YDDVM.DataId in the constructor.
        /// </summary>
        private string ServiceContractId { get; set; }
        public string ProductId { get; set; }
        /// <summary>
        /// Owner for the period, confirm and settlement-date dialogs; if it is left null they have
        /// no owner.
        /// </summary>
        public Window OwnerWindow { get; set; }

        //ファンクションコード
        protected override int FuncCode { get { return 200; } }

        /// <summary>
        /// Passes true and the listener to the base class, and fixes the function code at 200
        /// through FuncCode.
        /// </summary>
        public Open(string dtVersion, ObtatoDriveDataViewModel yddvm, EventHandler<BgUpdateEventArgs> lst, DelegateCtrlProgress ctrlProgress)
            : base(yddvm, true, lst, ctrlProgress)
        {
            ServiceContractId = YDDVM.DataId;
            DtVersion = dtVersion;
            // Progress display is set to Dependent so Main can open and close the progress view
            // itself around each dialog.
            this.ShowProgressStatus = ShowProgress.Dependent;
        }

        public override void Dispose()
        {
            base.Dispose();
        }

        /// <summary>
        /// Always reports false; re-entry is guarded inside Main through IsBusy instead.
        /// </summary>
        protected override bool IsStartBusy()
        {
            return false;
        }

        /// <summary>
        /// 会計DT起動処理
        /// </summary>
        protected override void Main()
        {
            // A run already in progress makes this call return at once, before viewData is reset
            // or anything is shown.
            if (IsBusy != false)
            {
                return;
            }
            // Cleared so the finally block only raises OnUpdate with data fetched during this run.
            viewData = null;
            try
            {
                IsBusy = true;
                CreateProgressView();

                // DT版数更新
                Common.Instance.KaikeiAeCheckInitialize();
                // Must follow KaikeiAeCheckInitialize, which refreshes the shared version that
                // replaces the constructor value.
                this.DtVersion = Common.Instance.DtVersion;

                // EXEの連動処理状態の確認を行う。
                if (Common.CheckDtState(false) == false)
                {
                    // 会計DT起動中又はデータ転送中にデータ運用管理を操作したらエラー終了する。83302　会計DT起動中又はネット工程表を起動中のためデータ連動できません。起動中のDTを終了してから実行してください。
                    throw new OLRenkeiClientException(83302);
                }

                // 会計製品がアクティベートされているか確認
                if (!Common.Instance.IsKaikeiProductActivated())
                {
                    // Every warning in Main follows this pattern: show the message through
                    // InvokeFunction, then throw code -1 so the run ends through the
                    // OLRenkeiClientException catch.
                    Func<MessageBoxResult> func = () =>
                    {
                        return MessageBox.Show(Application.Current.MainWindow, Resources.M009, "サンプル マイポータル", MessageBoxButton.OK, MessageBoxImage.Warning);
                    };
                    InvokeFunction<MessageBoxResult>(func);
                    throw new OLRenkeiClientException(-1);                                    //メッセージを表示して処理を終了
                }

                // スタートアップUI起動中か確認
                if (Common.CheckYmStartupUiState())
                {
                    Func<MessageBoxResult> func = () =>
                    {
                        return MessageBox.Show(Application.Current.MainWindow, Resources.M018, "サンプル マイポータル", MessageBoxButton.OK, MessageBoxImage.Warning);    //メッセージを表示して処理を終了
                    };
                    InvokeFunction<MessageBoxResult>(func);
                    throw new OLRenkeiClientException(-1);
                }

                // Needed by every later step; GetAuditPeriod, StartAudit, ResumeAudit and the
                // config-file calls all read loginInfo and assume this line ran.
                loginInfo = Common.GetLoginInfo();

                // DT起動(編集再開)処理中に会計DTを終了されたかの判定
                ConfigFileData configFileDataTmp = Obtato.MessageCenter.Client.OLRenkei.Model.ConfigFileInfo.GetData(Common.EncodeString(loginInfo.UserId), ServiceContractId);

                // A record left in ResumeEdit state means a previous resume did not finish. After
                // the message, the server exclusion is released and the local record deleted, so
                // the second GetData below returns null and the fresh-start branch runs.
                if (configFileDataTmp != null && configFileDataTmp.ImportInfo != null && configFileDataTmp.ImportInfo.ProcessingState == ProcessingState.ResumeEdit)
                {
                    // 会計DT連動結果確認待ち状態
                    Func<MessageBoxResult> func = () =>
                    {
                        return MessageBox.Show(Application.Current.MainWindow, Resources.M019, "サンプル マイポータル", MessageBoxButton.OK, MessageBoxImage.Warning);
                    };
                    InvokeFunction<MessageBoxResult>(func);

                    // 排他を解除して起動中の会計期間情報を削除する。
                    ResponseBase responseBase = ObtatoDriveApi.ReleaseExclusion(FuncCode, DtVersion, loginInfo.AccessToken, ServiceContractId);
                    // Kept so the finally block reports the view data from the release, even if
                    // the later steps fail.
                    viewData = responseBase.OLYDData;

                    using (var ConfigFileTrn = new ConfigFileInfo(Common.EncodeString(loginInfo.UserId)))
                    {
                        // Begin, DeleteData, Commit and End run in this order inside the using
                        // block; the same sequence is repeated in StartAudit.
                        ConfigFileTrn.Begin();
                        ConfigFileTrn.DeleteData(ServiceContractId);
                        ConfigFileTrn.Commit();
                        ConfigFileTrn.End();
                    }
                }

                // 起動中の会計期間情報を取得する。
                ConfigFileData configFileData = Obtato.MessageCenter.Client.OLRenkei.Model.ConfigFileInfo.GetData(Common.EncodeString(loginInfo.UserId), ServiceContractId);

                // 起動中の会計期間情報が存在しない時
                if (configFileData == null)
                {
                    // 初回は、会計DT起動期間(基本は会計期間)を設定画面
                    if (ObtatoDriveDataViewModelExt.IsNotRelated(YDDVM))
                    {
                        // The progress view is closed before each modal dialog and recreated
                        // afterwards, so the dialog is not hidden behind it.
                        CloseProgressView();
                        Func<bool> func = () =>
                        {
                            var dialog = new DialogConfirmWindow();
                            var vm = new DialogConfirmWindowViewModel();
                            dialog.DataContext = vm;
                            dialog.Owner = OwnerWindow;
                            dialog.ShowDialog();
                            // A null DialogResult, such as a closed window, counts as false, and
                            // the run is cancelled.
                            return dialog.DialogResult.GetValueOrDefault();
                        };

                        bool isOk = InvokeFunction<bool>(func);

                        CreateProgressView();

                        if (isOk == false)
                        {
                            // 中止された時は終了
                            throw new OLRenkeiClientException(-1);
                        }
                    }

                    // 会計期間情報を取得
                    ResponseCollection<OlResponsePeriod> AuditPeriodByKaikei = GetAuditPeriod();

                    // GetAuditPeriod may itself close and reopen the progress view if it has to
                    // ask for the settlement date first.
                    CloseProgressView();
                    // 会計期間の選択
                    RequestBase apiRequest = new RequestBase();
                    // Only the first entry of the returned collection is offered for selection;
                    // the chosen year and month are written into apiRequest.
                    Func<bool> fuc = () => { return SelectAuditPerido(AuditPeriodByKaikei.Collection[0], apiRequest); };
                    // InvokeAction returns object, so the bool from SelectAuditPerido is unboxed
                    // here.
                    bool selectSucceced = (bool)InvokeAction(fuc);

                    CreateProgressView();

                    if (selectSucceced == false)
                    {
                        // 中止された時は終了
                        throw new OLRenkeiClientException(-1);
                    }

                    // Activation is checked again because time can pass while the period dialog is
                    // open.
                    if (!Common.Instance.IsKaikeiProductActivated())
                    {
                        Func<MessageBoxResult> func = () =>
                        {
                            return MessageBox.Show(Application.Current.MainWindow, Resources.M009, "サンプル マイポータル", MessageBoxButton.OK, MessageBoxImage.Warning);
                        };
                        InvokeFunction<MessageBoxResult>(func);
                        throw new OLRenkeiClientException(-1);                                    //メッセージを表示して処理を終了
                    }

                    // 編集開始
                    this.StartAudit(apiRequest.FiscalYear, apiRequest.MonthIndex);

                }
                else
                {
                    // 会計DT起動期間の編集待ち状態(クラウドサービス上のアップが終わっていない)
                    if (configFileData.UploadRequest != null)
                    {
                        // A pending UploadRequest means the earlier upload has not finished, so
                        // resuming is refused with an informational icon.
                        Func<MessageBoxResult> func = () =>
                        {
                            return MessageBox.Show(Application.Current.MainWindow, Resources.M005, "サンプル マイポータル", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        };
                        InvokeFunction<MessageBoxResult>(func);

                        throw new OLRenkeiClientException(-1);
                    }

                    // 出力用ディレクトリが存在しない
                    if (!System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(configFileData.FilePath)))
                    {
                        // The directory of the recorded FilePath is gone, so the DT has nowhere to
                        // write and the run stops.
                        Func<MessageBoxResult> func = () =>
                        {
                            return MessageBox.Show(Application.Current.MainWindow, Resources.M015, "サンプル マイポータル", MessageBoxButton.OK, MessageBoxImage.Warning);
                        };
                        InvokeFunction<MessageBoxResult>(func);
                        throw new OLRenkeiClientException(-1);
                    }

                    // 起動中ファイルが無くて変更されていた時のメッセージ
                    if (ObtatoDriveDataViewModelExt.IsEdited(YDDVM))
                    {
                        // 会計DTの起動中/データ連動中の編集会計期間は、保存しない。
                        if (!Common.CheckDtState(true))
                        {
                            // 会計DT起動中又はデータ連動中のデータ運用管理のデータは未保存となっているため、会計DT終了後に会計DT起動をしてください。
                            Func<MessageBoxResult> func = () =>
                            {
                                return MessageBox.Show(Application.Current.MainWindow, Resources.M006, "サンプル マイポータル", MessageBoxButton.OK, MessageBoxImage.Warning);
                            };
                            InvokeFunction<MessageBoxResult>(func);
                            throw new OLRenkeiClientException(-1);
                        }

                        // With unsaved edits, an active ImportInfo stops the run. Otherwise M007
                        // is only shown and ResumeAudit still runs.
                        if (configFileData.ImportInfo != null)
                        {
                            // 連動タスク利用中のデータ運用管理のデータは未保存となっているため、終了をしてからやり直してください。
                            Func<MessageBoxResult> func = () =>
                            {
                                return MessageBox.Show(Application.Current.MainWindow, Resources.M017, "サンプル マイポータル", MessageBoxButton.OK, MessageBoxImage.Warning);
                            };
                            InvokeFunction<MessageBoxResult>(func);
                            throw new OLRenkeiClientException(-1);
                        }
                        else
                        {
                            // データ運用管理のデータは未保存となっているため、編集再開後にやり直してください。
                            Func<MessageBoxResult> func = () =>
                            {
                                return MessageBox.Show(Application.Current.MainWindow, Resources.M007, "サンプル マイポータル", MessageBoxButton.OK, MessageBoxImage.Warning);
                            };
                            InvokeFunction<MessageBoxResult>(func);
                        }
                    }

                    // 編集再開
                    this.ResumeAudit(configFileData);
                }
            }
            catch (OLRenkeiClientException exceptionC)
            {
                // Known errors, including the -1 cancel code, go straight to ErrorProcess with
                // function code 200.
                Common.ErrorProcess(FuncCode, exceptionC);
            }
            catch (Exception exception)
            {
                // Any other failure, such as an IndexOutOfRangeException or an API error not
                // raised as OLRenkeiClientException, is wrapped as 83900.
                Common.ErrorProcess(FuncCode, new OLRenkeiClientException(83900, exception));
            }
            finally
            {
                // Runs on every exit path, including the early throws, so the progress view closes
                // and IsBusy is cleared even after a failure.
                CloseProgressView();
                IsBusy = false;
                if (viewData != null)
                {
                    // Listeners see the last OLRenkeiDataView taken from a start, resume or
                    // release response; nothing is raised if no response set it.
                    OnUpdate(new BgUpdateEventArgs(this.viewData, null));
                }
            }
        }

        /// <summary>
        /// On result code 81021, with isFirst true, this runs the settlement-date setup once. That
        /// setup calls back with isFirst false, so a second 81021 is rethrown instead of looping.
        /// </summary>
        private ResponseCollection<OlResponsePeriod> GetAuditPeriod(bool isFirst = true)
        {
            try
            {
                // 会計期間取得処理
                return ObtatoDriveApi.GetAuditPeriod(FuncCode, DtVersion, loginInfo.AccessToken, ServiceContractId);
            }
            catch (OLRenkeiClientException e)
            {
                // 免許製品未登録エラー
                if (isFirst && e.ResultCode == 81021)
                {
                    return CheckOlRenkeiDataInitialization();
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// 会計期間選択処理
        /// </summary>
        /// <param name="paramResData"></param>
        /// <returns></returns>
        private bool SelectAuditPerido(OlResponsePeriod paramResData, RequestBase requestBase)
        {
            // 会計期間選択画面を表示
            DialogAuditPeriodWindow dialog = new DialogAuditPeriodWindow();
            // The view model is built from the first period entry; its page index and month flags
            // are read back after the dialog closes.
            DialogAuditPeriodWindowViewModel vm = new DialogAuditPeriodWindowViewModel(paramResData);
            dialog.DataContext = vm;
            dialog.Owner = OwnerWindow;

            // いずれか会計期間が選択されてOKボタンが押されて処理続行
            if (dialog.ShowDialog() == false)
            {
                // A false or null result from ShowDialog is not handled the same way: only an
                // explicit false cancels here, while null falls through to the page checks.
                return false;
            }

            // 画面タブ
            int pageIndex = vm.SelectedPageIndex;

            // ページインデックスが0未満か、1年繰越の時は2まで
            if (pageIndex < 0 || pageIndex > 2)
            {
                // Valid pages are 0 to 2, with page 2 used when a year is carried over. Any other
                // index is treated as a cancel.
                return false;
            }

            // 年度
            int resultYear = paramResData.Years[pageIndex].FisicalYear;
            // Stays 0 if no month is flagged IsAudit.
            int resultMonthIndex = 0;

            // 月ID
            if (pageIndex == 0)
            {
                // The loop keeps the last flagged month. For example, if months 3 and 5 are
                // flagged, the index of month 5 wins.
                for (int i = 0; i < vm.FirstAuditPeriodYear.Months.Count; i++)
                {
                    if (vm.FirstAuditPeriodYear.Months[i].IsAudit)
                    {
                        resultMonthIndex = vm.FirstAuditPeriodYear.Months[i].Index;
                    }
                }
            }
            else
            {
                // Pages 1 and 2 both read months from SecondAuditPeriodYear, while the year still
                // comes from Years[pageIndex].
                for (int i = 0; i < vm.SecondAuditPeriodYear.Months.Count; i++)
                {
                    if (vm.SecondAuditPeriodYear.Months[i].IsAudit)
                    {
                        resultMonthIndex = vm.SecondAuditPeriodYear.Months[i].Index;
                    }
                }
            }

            // Results go back through the caller's RequestBase because the return value only
            // signals success.
            requestBase.FiscalYear = resultYear;
            // Cast to byte to match StartAudit's monthIndex parameter; the cast is unchecked.
            requestBase.MonthIndex = (byte)resultMonthIndex;

            return true;
        }

        private void StartAudit(int fiscalYear, byte monthIndex)
        {
            ResponseStream response;
            System.IO.Stream stream = null;
            // Stays false unless WatchImport returns true; the inner finally uses it to decide
            // whether to undo the start.
            bool importResult = false;
            try
            {
                int openResult;

                //会計DT起動前準備クラス
                OLRenkeiStateInfoCreateWapper LockWapper = new OLRenkeiStateInfoCreateWapper(FuncCode, loginInfo.UserId);

                // 起動の処理
                response = ObtatoDriveApi.GetAuditDataBegin(FuncCode, DtVersion, loginInfo.AccessToken, ServiceContractId, fiscalYear, monthIndex, out stream);

                #region 新構成(サーバに保存しない処理)

                try
                {
                    // 起動中の会計期間情報に登録
                    Common.UpdateConfigFileKaikeiDtOpen(response, loginInfo, ServiceContractId);

                    // Replaced by the release response in the inner finally if the import watch
                    // does not succeed.
                    viewData = response.OLYDData;

                    // キャッシュファイルの更新
                    Common.UpdateCacheFile(response, stream, loginInfo);

                    // The stream is closed right after the cache file is written; the outer
                    // finally closes it again only as a fallback.
                    stream.Close();

                    // Start mode passed to OpenKaikeiDT: 0 when the first stream entry is empty, 1
                    // otherwise; ResumeAudit uses 2. For example, a FileSize of 0 opens the DT in
                    // mode 0.
                    if (response.StreamInfo[0].FileSize == 0)
                    {
                        // データが無い時は0、それ以外は1
                        openResult = 0;
                    }
                    else
                    {
                        openResult = 1;
                    }

                    try
                    {
                        Common.OpenKaikeiDT(openResult, loginInfo.UserId, response.ExclusiveKey);
                    }
                    catch (Exception exception)
                    {
                        // Any launch failure becomes 83301 and still passes through the inner
                        // finally, which releases the lock.
                        throw new OLRenkeiClientException(83301, exception);    //会計DTの起動に失敗しました
                    }
                    //エラーを許容するか判定
                    LockWapper.Execute(delegate
                    {
                        // 連動タスク起動の記録
                        Common.UpdateConfigFileImportInfoNotAddImportInfo(loginInfo, ServiceContractId);

                        // 連動完了までBackground
                        importResult = Common.WatchImport(loginInfo, ServiceContractId);
                    });
                }
                finally
                {
                    // 連動監視が成功しなかった場合は、排他解除する。
                    if (!importResult)
                    {
                        // 起動排他解除
                        ResponseBase releaseResponse = ObtatoDriveApi.ReleaseExclusion(FuncCode, DtVersion, loginInfo.AccessToken, ServiceContractId);
                        // Cleanup for any failure or unsuccessful watch: release the server lock,
                        // record its view data and delete the local period record.
                        viewData = releaseResponse.OLYDData;

                        // 起動中の会計期間情報を削除する。
                        using (var ConfigFileTrn = new ConfigFileInfo(Common.EncodeString(loginInfo.UserId)))
                        {
                            ConfigFileTrn.Begin();
                            ConfigFileTrn.DeleteData(ServiceContractId);
                            ConfigFileTrn.Commit();
                            ConfigFileTrn.End();
                        }
                    }
                }

                #endregion

            }
            finally
            {
                // Runs after the inner cleanup, so the stream is closed even when
                // GetAuditDataBegin succeeded but a later step threw.
                if (stream != null)
                {
                    stream.Close();
                }
            }
        }

        /// <summary>
        /// 編集再開
        /// </summary>
        /// <param name="configFileData"></param>
        private void ResumeAudit(ConfigFileData configFileData)
        {
            //会計DT起動前準備クラス
            OLRenkeiStateInfoCreateWapper LockWapper = new OLRenkeiStateInfoCreateWapper(FuncCode, loginInfo.UserId);

            //編集再開
            ResponseBase response = ObtatoDriveApi.ResumeEdit(FuncCode, DtVersion, loginInfo.AccessToken, ServiceContractId, configFileData.ExclusiveInfo.Exclusivekey);

            // The resume response's view data is kept before launching, so it is reported even if
            // the launch fails.
            viewData = response.OLYDData;

            //会計DT起動する
            try
            {
                // Mode 2 with the stored exclusive key. Unlike StartAudit, a failure here leaves
                // the server exclusion and the local record in place.
                Common.OpenKaikeiDT(2, loginInfo.UserId, configFileData.ExclusiveInfo.Exclusivekey);
            }
            catch (Exception exception)
            {
                throw new OLRenkeiClientException(83301, exception);    //会計DTの起動に失敗しました
            }

            //エラーを許容するか判定
            LockWapper.Execute(delegate
            {
                // 起動中の会計期間情報を設定する。
                Common.UpdateConfigFileImportInfo(loginInfo, ServiceContractId);

                // 連動完了までBackground
                Common.WatchImport(loginInfo, ServiceContractId);
            });
        }

        /// <summary>
        /// データ未取得状態か判定し、データを取得できるようにする
        /// </summary>
        private ResponseCollection<OlResponsePeriod> CheckOlRenkeiDataInitialization()
        {
            // The progress view is closed so the settlement-date dialog is visible, and recreated
            // before the API calls.
            CloseProgressView();
            int month;
            int day;
            // 会計期間情報が取得出来ない場合は、「営業期間情報なし画面」
            bool isOk = ShowInitialSettingDialog(out month, out day);

            CreateProgressView();

            if (isOk == false)
            {
                // 中止された時は終了
                throw new OLRenkeiClientException(-1);
            }

            // The chosen month and day are sent before periods are requested again, so the retry
            // can succeed.
            ObtatoDriveApi.SetSettlementDate(FuncCode, DtVersion, loginInfo.AccessToken, ServiceContractId, month, day);
            // isFirst is false, so another 81021 is rethrown to Main rather than showing the
            // dialog again.
            return GetAuditPeriod(false);
        }

        /// <summary>
        /// 決算日設定ウインドウ表示
        /// </summary>
        /// <param name="month"></param>
        /// <param name="day"></param>
        /// <returns></returns>
        private bool ShowInitialSettingDialog(out int month, out int day)
        {
            // The lambda writes to locals because C# lambdas cannot capture out parameters; they
            // are copied to month and day after the invoke.
            int selectMonth = 0;
            int selectDay = 0;
            Func<bool> function = () =>
            {
                var dialog = new InstallWizardDialog();
                var vm = new InstallWizardDialogViewModel();
                dialog.DataContext = vm;
                dialog.Owner = OwnerWindow;
                dialog.ShowDialog();
                selectMonth = vm.SelectedMonth;
                selectDay = vm.SelectedDay;
                // A null DialogResult counts as cancel, but the month and day from the view model
                // are still copied out.
                return dialog.DialogResult.GetValueOrDefault();
            };

            bool result = InvokeFunction<bool>(function);
            month = selectMonth;
            day = selectDay;

            // Callers must check this result before using month and day.
            return result;
        }
    }
}
