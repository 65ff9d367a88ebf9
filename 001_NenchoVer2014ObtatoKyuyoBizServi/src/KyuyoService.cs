/*
 * Implements the Kyuyo WCF service as one shared instance (InstanceContextMode.Single), so
 * CurrentServiceYear, ShinkokushoView and the pending view kind are common to every caller. Nearly
 * every operation passes straight through to a static adapter class, and most are wrapped in a
 * try/finally that logs enter and exit without catching. Year-dependent adapters receive
 * CurrentServiceYear, and many long IDs are narrowed to int before the call. Window operations
 * bring windows forward through user32 SetForegroundWindow or WindowControllAdapter, and
 * OpenSpecificView can defer opening a view to a WinForms timer tick. A small private-constructor
 * singleton class follows the service.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ServiceModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Obtato.Kyuyo.Common;
using Obtato.Kyuyo.DataContract;
using Nencho.Ver2014.Obtato.Kyuyo.ServiceContract;
using Obtato.Kyuyo.MainUnit.BizService;

namespace Nencho.Ver2014.Obtato.Kyuyo.BizService
{
    /// <summary>
    /// サービス コントラクトを実装します。メモ: ここでクラス名を変更する場合は、App.config および
    /// リソースの 'KyuyoService' への参照を更新する必要があります。
    /// </summary>
    [Export(typeof(IKyuyoService))]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true)]
    public class KyuyoService : IKyuyoService
    {
        /// <summary>
        /// MEF sets this field when the instance is composed; the constructor does not.
        /// NotifyNenchoModuleOpened calls Initialize on it, so the service must come from the MEF
        /// container for that call to work.
        /// </summary>
        [Import]
        private INenchoChannelController nenchoServiceChannelController;

        /// <summary>
        /// A WinForms timer raises Tick on the thread whose message loop created it. That lets
        /// OpenSpecificView return to its caller before the view is actually opened.
        /// </summary>
        private Timer openSpecificViewTimer;

        /// <summary>
        /// Holds the requested view between OpenSpecificView and the timer tick. Because there is
        /// one shared instance, a second async request before the tick overwrites it, so only the
        /// latest kind is opened, once.
        /// </summary>
        private KyuyoViewKind _viewKind;

        #region アクセサ

        /// <summary>
        /// 現在の作業年。本来はクライアント毎に持つべきだが、現時点では合理的な方法が不明なため、Singletonのpublic propertyで持つことにする
        /// </summary>
        public int CurrentServiceYear
        {
            // Read on every call by the PortalEmployee, HokenryoKojo, JutakuLoan, GensenChoshu,
            // NenchoSummary and PaymentSummary adapters. Nothing in this class sets it;
            // KyuyoHostController.SetServiceCurrentYear does.
            get;
            set;
        }

        /// <summary>
        /// 新改画面を開く際に表示する従業員と画面の種類
        /// </summary>
        public ShinkokushoView ShinkokushoView
        {
            // Null until KyuyoHostController.SetInitialShinkokushoView stores one. The constructor
            // and Initialize reset it to null, and GetShinkokushoView returns whatever is held.
            get;
            set;
        }

        #endregion

        #region コンストラクタ

        public KyuyoService() : base()
        {
            Logger.Instance.Debug("enter");

            ShinkokushoView = null;

            // Created once here and reused for every async open. The Tick handler stops it, so
            // each Start leads to a single OpenSpecificViewAsync run.
            openSpecificViewTimer = new Timer();
            openSpecificViewTimer.Tick += new EventHandler(OpenSpecificViewAsync);
            // The 1 ms interval only asks for the earliest tick; it still fires only when the
            // owning thread's message loop runs.
            openSpecificViewTimer.Interval = 1; // 1ミリ秒

            Logger.Instance.Debug("exit");
        }

        #endregion

        #region コントラクト

        /// <summary>
        /// 初期化
        /// </summary>
        public void Initialize()
        {
            // Called through KyuyoHostController.Initialize. Dropping the saved view keeps a later
            // GetShinkokushoView from returning an employee chosen before this reset.
            ShinkokushoView = null;
        }

        #region 計算系

        /// <summary>
        /// 年調計算、源泉徴収票の作成
        /// </summary>
        /// <param name="employeeIDs">計算対象従業員ID</param>
        /// <returns>年調計算結果</returns>
        public CalculateAnnualIncomeResult CalculateAnnualIncome(List<long> employeeIDs)
        {
            Logger.Instance.Debug("enter");

            try
            {
                // Only the logging is wrapped, so adapter exceptions reach the caller. Because
                // IncludeExceptionDetailInFaults is set, WCF puts their details into the fault
                // sent back.
                return TaxCalculationAdapter.Calculate(employeeIDs);
            }
            finally
            {
                Logger.Instance.Debug("exit");
            }
        }

        #endregion

        #region システム連携系

        /// <summary>
        /// 年調が開かれた
        /// </summary>
        public void NotifyNenchoModuleOpened()
        {
            Logger.Instance.Debug("enter");

            try
            {
                // 年調側のサービスチャネルを準備する
                this.nenchoServiceChannelController.Initialize();
            }
            finally
            {
                Logger.Instance.Debug("exit");
            }
        }

        /// <summary>
        /// 年調が閉じられる
        /// </summary>
        public void NotifyNenchoModuleClosing()
        {
            Logger.Instance.Debug("enter");

            try
            {
                // Same enter/exit pattern: ClosingAdapter failures propagate to the caller after
                // the exit log is written.
                ClosingAdapter.NenchoModuleClosing();
            }
            finally
            {
                Logger.Instance.Debug("exit");
            }
        }

        /// <summary>
        /// 年調を手前に移動
        /// </summary>
        /// <param name="hwnd">手前に移動するウインドウのハンドル</param>
        public void ActivateNenchoModule(IntPtr hwnd)
        {
            // A zero handle is skipped silently. The bool from SetForegroundWindow is not
            // returned, so the caller cannot tell whether Windows moved the window forward.
            if (hwnd != IntPtr.Zero)
            {
                SetForegroundWindow(hwnd);
            }
        }

        /// <summary>
        /// 給与メインユニットを手前に移動
        /// </summary>
        public void ActivateKyuyoMainUnit()
        {
            Logger.Instance.Debug("enter");

            try
            {
                // Delegates to WindowControllAdapter; DoOpenSpecificView makes the same call after
                // a view opens with OK.
                WindowControllAdapter.ShowForegroundWindow();
            }
            finally
            {
                Logger.Instance.Debug("exit");
            }
        }

        /// <summary>
        /// 年調の各画面を開く
        /// </summary>
        public OpenViewResult OpenSpecificView(KyuyoViewKind viewKind, bool isAsync)
        {
            Logger.Instance.Debug("enter");

            try
            {
                // Stored in the shared field first because the timer handler takes no arguments
                // and reads it later. The synchronous path reads the same field.
                _viewKind = viewKind;
                // With isAsync the result is always OK, even if the later DoOpenSpecificView fails
                // or returns another result, because the tick handler discards that result.
                if (isAsync)
                {
                    // UIスレッドで発行するとメニュー画面が消えず二重に開いてしまうため、画面表示は非同期発行で行う
                    this.openSpecificViewTimer.Start();

                    return OpenViewResult.OK;
                }

                // Synchronous path: the caller gets the adapter's actual result.
                return this.DoOpenSpecificView(_viewKind);
            }
            finally
            {
                Logger.Instance.Debug("exit");
            }
        }

        /// <summary>
        /// 年調の各画面を開く
        /// </summary>
        public OpenViewResult DoOpenSpecificView(KyuyoViewKind viewKind)
        {
            Logger.Instance.Debug("enter");

            try
            {
                // The window is brought forward only when the view opened with OK; any other
                // result is returned without changing focus.
                OpenViewResult result = WindowControllAdapter.ShowSpecificView(viewKind);

                if (result == OpenViewResult.OK)
                {
                    WindowControllAdapter.ShowForegroundWindow();
                }

                return result;
            }
            finally
            {
                Logger.Instance.Debug("exit");
            }
        }

        /// <summary>
        /// Tick handler. Stopping before the open keeps the 1 ms timer from firing again while the
        /// view is being opened. The open's return value is dropped, and an exception still leaves
        /// this handler after the finally block runs.
        /// </summary>
        private void OpenSpecificViewAsync(object sender, EventArgs e)
        {
            Logger.Instance.Debug("enter");

            try
            {
                this.openSpecificViewTimer.Stop();

                this.DoOpenSpecificView(_viewKind);
            }
            finally
            {
                // 通信エラーにより例外が発生しても他に影響を与えないため、finallyでTimerを止める
                this.openSpecificViewTimer.Stop();

                Logger.Instance.Debug("exit");
            }
        }

        #endregion

        #region 年調各画面、画面制御系

        /// <summary>
        /// 新改が開かれる前に保存した新改情報を取得する
        /// </summary>
        public ShinkokushoView GetShinkokushoView()
        {
            Logger.Instance.Debug("enter");

            try
            {
                // Returns null when nothing has been stored since construction or since the last
                // Initialize.
                return this.ShinkokushoView;
            }
            finally
            {
                Logger.Instance.Debug("exit");
            }
        }

        #endregion

        #region ビジネスロジック系

        /// <summary>
        /// 年税額を算出する
        /// </summary>
        public decimal CalculateNenzeigaku(decimal 差引課税給与所得金額)
        {
            Logger.Instance.Debug("enter");

            try
            {
                // Passes the amount straight through; no rounding or validation happens in this
                // class.
                return TaxCalculationAdapter.CalculateNenzeiGaku(差引課税給与所得金額);
            }
            finally
            {
                Logger.Instance.Debug("exit");
            }
        }

        /// <summary>
        /// 算出
        /// </summary>
        public decimal CalculateKyuyoShotokuKojogoKingaku(decimal 課税支給合計金額)
        {
            Logger.Instance.Debug("enter");

            try
            {
                // Same pass-through as CalculateNenzeigaku, to a different TaxCalculationAdapter
                // method.
                return TaxCalculationAdapter.CalculateKyuyoShotokuKojogoKingaku(課税支給合計金額);
            }
            finally
            {
                Logger.Instance.Debug("exit");
            }
        }
        #endregion

        #region テーブルデータ取得系①
        /// <summary>
        /// 年末調整を行う
        /// </summary>
        public AdjustTaxResultContainerData AdjustTax(AdjustTaxParamContainerData containerData)
        {
            Logger.Instance.Debug("enter");

            try
            {
                // The whole parameter container goes to AdjustTaxAdapter, and its result container
                // is returned as received.
                return AdjustTaxAdapter.AdjustTax(containerData);
            }
            finally
            {
                Logger.Instance.Debug("exit");
            }
        }

        #endregion

        #region テーブルデータ取得系②

        public CommonMasterContainerData GetCommonMasterContainerData()
        {
            Logger.Instance.Debug("enter");
            try
            {
                // 注意：これは最初に呼ばれるので、例外のリスクが高いので注意する。
                return CommonMasterContainerAdapter.GetCommonMasterContainerData();
            }
            catch (Exception e)
            {
                // The only operation here with a catch. It writes the full exception text to the
                // debug log, then the bare throw rethrows the same exception with its original
                // stack trace.
                Logger.Instance.Debug(e.ToString());
                throw;
            }
            finally
            {
                Logger.Instance.Debug("exit");
            }
        }

        public CommonMasterContainerData.CompanyInfoData GetCompanyInfoData()
        {
            Logger.Instance.Debug("enter");
            try
            {
                return CommonMasterContainerAdapter.GetCompanyInfoData();
            }
            finally
            {
                Logger.Instance.Debug("exit");
            }
        }

        public void SetCompanyInfoData(CommonMasterContainerData.CompanyInfoData companyInfoData)
        {
            Logger.Instance.Debug("enter");
            try
            {
                // Setters like this one return nothing, so callers see adapter failures only as
                // exceptions.
                CommonMasterContainerAdapter.SetCompanyInfoData(companyInfoData);
            }
            finally
            {
                Logger.Instance.Debug("exit");
            }
        }

        public CommonMasterContainerData.ResidentTaxBudgetAccount GetResidentTaxBudgetAccount()
        {
            Logger.Instance.Debug("enter");
            try
            {
                return CommonMasterContainerAdapter.GetResidentTaxBudgetAccount();
            }
            finally
            {
                Logger.Instance.Debug("exit");
            }
        }

        public void SetResidentTaxBudgetAccount(CommonMasterContainerData.ResidentTaxBudgetAccount rtbAccount)
        {
            Logger.Instance.Debug("enter");
            try
            {
                CommonMasterContainerAdapter.SetResidentTaxBudgetAccount(rtbAccount);
            }
            finally
            {
                Logger.Instance.Debug("exit");
            }
        }

        public CommonMasterContainerData.DepartmentInfoData GetDepartmentInfoData()
        {
            Logger.Instance.Debug("enter");
            try
            {
                return CommonMasterContainerAdapter.GetDepartmentInfoData();
            }
            finally
            {
                Logger.Instance.Debug("exit");
            }
        }

        public CommonMasterContainerData.BudgetAccountInfoData GetBudgetAccountInfoData()
        {
            Logger.Instance.Debug("enter");
            try
            {
                return CommonMasterContainerAdapter.GetBudgetAccountInfoData();
            }
            finally
            {
                Logger.Instance.Debug("exit");
            }
        }

        public CommonMasterContainerData.SimeGroupInfoData GetSimeGroupInfoData()
        {
            Logger.Instance.Debug("enter");
            try
            {
                return CommonMasterContainerAdapter.GetSimeGroupInfoData();
            }
            finally
            {
                Logger.Instance.Debug("exit");
            }
        }

        /// <summary>
        /// 現在の年調年度を返す
        /// </summary>
        public int GetCurrentNenchoYear()
        {
            Logger.Instance.Debug("enter");
            try
            {
                // The year comes from CommonMasterContainerAdapter and is separate from
                // CurrentServiceYear; nothing here copies one into the other.
                return CommonMasterContainerAdapter.GetNenchoNendo();
            }
            finally
            {
                Logger.Instance.Debug("exit");
            }
        }

        /// <summary>
        /// 給与支払規定を取得する
        /// </summary>
        public CommonMasterContainerData.SalaryPaymentRule GetPaymentRuleData()
        {
            Logger.Instance.Debug("enter");
            try
            {
                return CommonMasterContainerAdapter.GetPaymentRuleData();
            }
            finally
            {
                Logger.Instance.Debug("exit");
            }
        }

        public void SetCalculationRange(CommonMasterContainerData.SalaryPaymentRule.集計範囲区分 range)
        {
            Logger.Instance.Debug("enter");
            try
            {
                CommonMasterContainerAdapter.SetCalculationRange(range);
            }
            finally
            {
                Logger.Instance.Debug("exit");
            }
        }

        public LabelFilterContainerData GetLabelFilterContainerData()
        {
            Logger.Instance.Debug("enter");
            try
            {
                return LabelFilterContainerAdapter.GetLabelFilterContainerData();
            }
            finally
            {
                Logger.Instance.Debug("exit");
            }
        }

        public LabelFilterContainerData.FilteringConditionData GetFilteringConditionData(long filterID)
        {
            Logger.Instance.Debug("enter");
            try
            {
                // The long ID is narrowed to int. In the default unchecked context a value such as
                // 2147483648 wraps to -2147483648 instead of throwing.
                return LabelFilterContainerAdapter.GetFilteringConditionData((int)filterID);
            }
            finally
            {
                Logger.Instance.Debug("exit");
            }
        }

        public void SetFilteringConditionData(LabelFilterContainerData.FilteringConditionData filterData)
        {
            Logger.Instance.Debug("enter");
            try
            {
                // Passed by ref, so the adapter may assign a new object to the local parameter.
                // Any such replacement stays here, because this method returns nothing.
                LabelFilterContainerAdapter.SetFilteringConditionData(ref filterData);
            }
            finally
            {
                Logger.Instance.Debug("exit");
            }
        }

        public void RemoveFilteringConditionData(long containerID)
        {
            Logger.Instance.Debug("enter");
            try
            {
                // containerID is narrowed to int the same way as the filter ID before removal.
                LabelFilterContainerAdapter.RemoveFilteringConditionData((int)containerID);
            }
            finally
            {
                Logger.Instance.Debug("exit");
            }
        }

        public LabelFilterContainerData.FilteringConditionData.FilteringConditionAttachedItemData GetFilteringConditionAttachedItemData(long itemID)
        {
            Logger.Instance.Debug("enter");
            try
            {
                // The attached-item ID is narrowed to int before the lookup, as in the matching
                // remove below.
                return LabelFilterContainerAdapter.GetFilteringConditionItemData((int)itemID);
            }
            finally
            {
                Logger.Instance.Debug("exit");
            }
        }

        public void SetFilteringConditionAttachedItemData(LabelFilterContainerData.FilteringConditionData.FilteringConditionAttachedItemData item)
        {
            Logger.Instance.Debug("enter");
            try
            {
                LabelFilterContainerAdapter.SetFilteringConditionItemData(ref item);
            }
            finally
            {
                Logger.Instance.Debug("exit");
            }
        }

        public void RemoveFilteringConditionAttachedItemData(long itemID)
        {
            Logger.Instance.Debug("enter");
            try
            {
                LabelFilterContainerAdapter.RemoveFilteringConditionItemData((int)itemID);
            }
            finally
            {
                Logger.Instance.Debug("exit");
            }
        }

        public LabelColorContainerData GetLabelColorContainerData()
        {
            Logger.Instance.Debug("enter");
            try
            {
                return NenchoLabelColorAdapter.GetLabelColorContainerData();
            }
            finally
            {
                Logger.Instance.Debug("exit");
            }
        }

        public PortalEmployeeListContainerData GetPortalEmployeeListContainerData()
        {
            Logger.Instance.Debug("enter");
            try
            {
                // Employee lists are read for CurrentServiceYear, not for the year returned by
                // GetCurrentNenchoYear.
                return PortalEmployeeAdapter.GetPortalEmployeeListContainerData(this.CurrentServiceYear);
            }
            finally
            {
                Logger.Instance.Debug("exit");
            }
        }

        public EmployeeBasicInfoData GetEmployeeBasicInfoData(long empID)
        {
            Logger.Instance.Debug("enter");
            try
            {
                // This call and the status call below both pass the shared year plus the employee
                // ID narrowed to int.
                return PortalEmployeeAdapter.GetEmployeeBasicInfoData(this.CurrentServiceYear, (int)empID);
            }
            finally
            {
                Logger.Instance.Debug("exit");
            }
        }

        public EmployeeNenchoStatusData GetEmployeeNenchoStatusData(long empID)
        {
            Logger.Instance.Debug("enter");
            try
            {
                return PortalEmployeeAdapter.GetEmployeeNenchoStatusData(this.CurrentServiceYear, (int)empID);
            }
            finally
            {
                Logger.Instance.Debug("exit");
            }
        }

        public void SetPortalEmployeeContainerData(PortalEmployeeContainerData containerData)
        {
            Logger.Instance.Debug("enter");
            try
            {
                // Passes the year and the container by ref. Any container the adapter assigns back
                // stays local, since this method returns nothing.
                PortalEmployeeAdapter.SetPortalEmployeeContainerData(this.CurrentServiceYear, ref containerData);
            }
            finally
            {
                Logger.Instance.Debug("exit");
            }
        }

        /// <summary>
        /// M00+A540
        /// </summary>
        public ShinkokushoCommonMasterContainerData GetShinkokushoCommonMasterContainerData()
        {
            Logger.Instance.Debug("enter");
            try
            {
                return ShinkokushoCommonMasterAdapter.GetShinkokushoCommonMasterContainerData();
            }
            finally
            {
                Logger.Instance.Debug("exit");
            }
        }

        /// <summary>
        /// M00+A540
        /// </summary>
        public ShinkokushoEmployeeInfoContainerData GetShinkokushoEmployeeInfoContainerData(long empID)
        {
            Logger.Instance.Debug("enter");
            try
            {
                // Unlike the employee basic-info call, this adapter gets only the narrowed ID and
                // no year.
                return ShinkokushoEmployeeInfoContainerAdapter.GetShinkokushoEmployeeInfoContainerData((int)empID);
            }
            finally
            {
                Logger.Instance.Debug("exit");
            }
        }

        /// <summary>
        /// M00
        /// </summary>
        public FuyoKojoShinkokushoContainerData GetFuyoKojoShinkokushoContainerData(long empID)
        {
            Logger.Instance.Debug("enter");
            try
            {
                return FuyoKojoShinkokushoContainerAdapter.GetFuyoKojoShinkokushoContainerData((int)empID);
            }
            finally
            {
                Logger.Instance.Debug("exit");
            }
        }

        /// <summary>
        /// M00 （複数行取得）
        /// </summary>
        public FuyoKojoShinkokushoContainerListData GetFuyoKojoShinkokushoContainerListData(List<long> employeeIdList)
        {
            Logger.Instance.Debug("enter");
            try
            {
                // The list of long IDs is passed unchanged, without narrowing, unlike the
                // single-employee call above.
                return FuyoKojoShinkokushoContainerAdapter.GetFuyoKojoShinkokushoContainerListData(employeeIdList);
            }
            finally
            {
                Logger.Instance.Debug("exit");
            }
        }

        /// <summary>
        /// M00
        /// </summary>
        public void SetFuyoKojoShinkokushoContainerData(FuyoKojoShinkokushoContainerData containerData)
        {
            Logger.Instance.Debug("enter");
            try
            {
                // Passed by ref with no year, unlike the HokenryoKojo pair that follows.
                FuyoKojoShinkokushoContainerAdapter.SetFuyoKojoShinkokushoContainerData(ref containerData);
            }
            finally
            {
                Logger.Instance.Debug("exit");
            }
        }

        /// <summary>
        /// M00
        /// </summary>
        public HokenryoKojoShinkokushoContainerData GetHokenryoKojoShinkokushoContainerData(long empID)
        {
            Logger.Instance.Debug("enter");
            try
            {
                // This getter and its setter both use CurrentServiceYear. Changing the year
                // between a get and the matching set sends the write under the new year.
                return HokenryoKojoShinkokushoContainerAdapter.GetHokenryoKojoShinkokushoContainerData(this.CurrentServiceYear, (int)empID);
            }
            finally
            {
                Logger.Instance.Debug("exit");
            }
        }

        /// <summary>
        /// M00
        /// </summary>
        public void SetHokenryoKojoShinkokushoContainerData(HokenryoKojoShinkokushoContainerData containerData)
        {
            Logger.Instance.Debug("enter");
            try
            {
                HokenryoKojoShinkokushoContainerAdapter.SetHokenryoKojoShinkokushoContainerData(this.CurrentServiceYear, ref containerData);
            }
            finally
            {
                Logger.Instance.Debug("exit");
            }
        }

        /// <summary>
        /// M00
        /// </summary>
        public JutakuLoanShinkokushoContainerData GetJutakuLoanShinkokushoContainerData(long empID)
        {
            Logger.Instance.Debug("enter");
            try
            {
                // Same year-plus-narrowed-ID pattern as the HokenryoKojo pair above.
                return JutakuLoanShinkokushoAdapter.GetJutakuLoanShinkokushoContainerData(this.CurrentServiceYear, (int)empID);
            }
            finally
            {
                Logger.Instance.Debug("exit");
            }
        }

        /// <summary>
        /// M00
        /// </summary>
        public void SetJutakuLoanShinkokushoContainerData(JutakuLoanShinkokushoContainerData containerData)
        {
            Logger.Instance.Debug("enter");
            try
            {
                JutakuLoanShinkokushoAdapter.SetJutakuLoanShinkokushoContainerData(this.CurrentServiceYear, ref containerData);
            }
            finally
            {
                Logger.Instance.Debug("exit");
            }
        }

        /// <summary>
        /// M00+A540+A622+B120
        /// </summary>
        public ZenshokuInfoContainerData GetZenshokuInfoContainerData(long empID)
        {
            Logger.Instance.Debug("enter");
            try
            {
                // ZenshokuAdapter receives no year in either direction, only the narrowed ID or
                // the container.
                return ZenshokuAdapter.GetZenshokuInfoContainerData((int)empID);
            }
            finally
            {
                Logger.Instance.Debug("exit");
            }
        }

        /// <summary>
        /// M00+A540+A622+B120
        /// </summary>
        public void SetZenshokuInfoContainerData(ZenshokuInfoContainerData containerData)
        {
            Logger.Instance.Debug("enter");
            try
            {
                ZenshokuAdapter.SetZenshokuInfoContainerData(ref containerData);
            }
            finally
            {
                Logger.Instance.Debug("exit");
            }
        }

        /// <summary>
        /// L01
        /// </summary>
        public GensenChoshuhyoEmployees GetGensenChoshuhyoEmployeesData()
        {
            Logger.Instance.Debug("enter");
            try
            {
                // The employee list for the GensenChoshu slips is taken for CurrentServiceYear.
                return GensenChoshuContainerAdapter.GetGensenChoshuhyoEmployeesData(this.CurrentServiceYear);
            }
            finally
            {
                Logger.Instance.Debug("exit");
            }
        }

        /// <summary>
        /// L01（員数分取得）
        /// </summary>
        public GensenChoshuhyoContainerData GetGensenChoshuhyoContainerData(List<long> EmployeeIds)
        {
            Logger.Instance.Debug("enter");
            try
            {
                return GensenChoshuContainerAdapter.GetGensenChoshuhyoContainerData(this.CurrentServiceYear, EmployeeIds);
            }
            finally
            {
                Logger.Instance.Debug("exit");
            }
        }

        /// <summary>
        /// L01（一行取得）
        /// </summary>
       public GensenChoshuhyoInfoData GetGensenChoshuhyoInfoData(long employeeId)
       {
           // From here on most operations skip the enter/exit logging. This one also passes the
           // long employee ID without narrowing and without a year.
           return GensenChoshuContainerAdapter.GetGensenChoshuhyoContainerDataOfEmployee(employeeId);
       }

        /// <summary>
        /// L01設定
        /// </summary>
        public void SetGensenChoshuhyoContainerData(GensenChoshuhyoContainerData containerData)
        {
           // The container is passed by value, not by ref as in the earlier Set methods.
           GensenChoshuContainerAdapter.SetGensenChoshuhyoContainerData(containerData);
        }

        /// <summary>
        /// E37
        /// </summary>
        public LockStatusContainerData GetLockStatusContainerData(List<long> EmployeeIds)
        {
            // Lock status comes from AdjustTaxAdapter for the given IDs, with no year.
            return AdjustTaxAdapter.GetLockStatusContainerData(EmployeeIds);
        }

        /// <summary>
        /// 年調情報の取得
        /// </summary>
        public AdjustTaxInfoContainerData GetAdjustTaxInfoContainerData()
        {
            return AdjustTaxAdapter.GetAdjustTaxInfoContainerData();
        }

        /// <summary>
        /// 賃金台帳 M00, K60
        /// </summary>
        public ChinginDaichoContainerData GetChinginDaichoContainerData(List<long> employeeIdList)
        {
            return ChinginDaichoContainerAdapter.GetChinginDaichoContainerData(employeeIdList);
        }

        /// <summary>
        /// 人員分の年調サマリ
        /// </summary>
        public NenchoSummaryContainerData GetNenchoSummaryContainerData(List<long> employeeIdList)
        {
            // The ID list comes first and the year second, the reverse of the GensenChoshu calls.
            return NenchoSummaryAdapter.GetNenchoSummaryContainerData(employeeIdList, this.CurrentServiceYear);
        }

        /// <summary>
        /// 人員分の支払サマリ
        /// </summary>
        public PaymentSummaryContainerData GetPaymentSummaryContainerData(List<long> employeeIdList)
        {
            return PaymentSummaryAdapter.GetPaymentSummaryContainerData(employeeIdList, this.CurrentServiceYear);
        }

        public void SetPaymentSummaryContainerData(PaymentSummaryContainerData summaryContainer)
        {
            // Writes under CurrentServiceYear, matching the getter above.
            PaymentSummaryAdapter.SetPaymentSummaryContainerData(summaryContainer, this.CurrentServiceYear);
        }

        /// <summary>
        /// 人員分の勤怠サマリ
        /// </summary>
        public KintaiSummaryContainerData GetKintaiSummaryContainerData(List<long> employeeIdList)
        {
            // No year is passed here, unlike the NenchoSummary and PaymentSummary calls.
            return KintaiSummaryAdapter.GetKintaiSummaryContainerData(employeeIdList);
        }

        /// <summary>
        /// 明細科目まるっと取得
        /// </summary>
        public MeisaiKomokuContainerData GetMeisaiKomokuContainerData()
        {
            return MeisaiKomokuContainerAdapter.GetMeisaiKomokuContainerData();
        }

        /// <summary>
        /// 源泉徴収簿サマリと明細科目のデータを取得する
        /// </summary>
        public WithholdingDataContainerData GetWithholdingDataContainerData()
        {
            return WithholdingDataAdapter.GetWithholdingDataContainerData();
        }

        public bool SetWithholdingDataContainerData(WithholdingDataContainerData data)
        {
            // Returns the adapter's bool unchanged.
            return WithholdingDataAdapter.SetWithholdingDataContainerData(data);
        }
        /// <summary>
        /// 給与支払いまとめ表
        /// </summary>
        public KyuyoShiharaiSokatsuhyoContainer GetKyuyoShiharaiSokatsuhyoContainerData(bool includeLittlePay)
        {
            Logger.Instance.Debug("enter");
            try
            {
                // includeLittlePay is forwarded unchanged, and this one keeps the enter/exit
                // logging.
                return KyuyoShiharaiSokatsuhyoAdapter.GetKyuyoShiharaiSokatsuhyoContainerData(includeLittlePay);
            }
            finally
            {
                Logger.Instance.Debug("exit");
            }
        }
        #endregion

        #region 法定調書合計表

        /// <summary>
        /// 源泉徴収票等の法定調書合計表のデータを計算する
        /// </summary>
        public HouteiChoshoGokeiHyoContainerData.給与所得の源泉徴収票合計表Type CalculateGensenChoshuhyoGokeihyo()
        {
            // Returns only the 給与所得の源泉徴収票合計表Type part, while the getter below returns the whole
            // container.
            return HouteiChoshoGokeiHyoAdapter.CalculateGensenChoshuhyoGokeihyo();
        }

        /// <summary>
        /// 源泉徴収票等の法定調書合計表のデータを取得する
        /// </summary>
        public HouteiChoshoGokeiHyoContainerData GetHouteiChoshoGokeiHyoContainerData()
        {
            return HouteiChoshoGokeiHyoAdapter.GetHouteiChoshoGokeiHyoContainerData();
        }

        /// <summary>
        /// 設定
        /// </summary>
        public void SetHouteiChoshoGokeiHyoContainerData(HouteiChoshoGokeiHyoContainerData containerData)
        {
            HouteiChoshoGokeiHyoAdapter.SetHouteiChoshoGokeiHyoContainerData(containerData);
        }

        public HouteiChoshoGokeiHyoUchiwakeContainerData GetHouteiChoshoGokeiHyoUchiwakeContainerData()
        {
            return HouteiChoshoGokeiHyoAdapter.GetHouteiChoshoGokeiHyoUchiwakeContainerData();
        }
        #endregion
       
        #endregion

        #region P/Invoke

        /// <summary>
        /// P/Invoke into user32; ActivateNenchoModule is its only caller.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        #endregion
    }
            

    /// <summary>
    /// The single instance is built by the static field initializer before first use. The private
    /// constructor blocks other instances, and GetInstance returns the shared one.
    /// </summary>
    public class DBMock
    {
        public static DBMock GetInstance()
        {

            return DBMock.singleton;
        }
        private static DBMock singleton = new DBMock();
        private DBMock()
        {

        }


    }

}
