/*
 * Request-reply contract that clients reach through a WCF channel; each method marked as an
 * operation is a separate message. The operations fall into a few groups: lifetime and window
 * notifications, and tax calculations. Get and Set pairs move whole data containers between the
 * two sides, covering masters, label filters, employee records, declaration forms, withholding
 * slips and summary tables. Data crosses only as serialized copies, so a change made to a returned
 * container reaches the service only through the matching Set call.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using global::Obtato.Kyuyo.DataContract;

namespace Nencho.Ver2014.Obtato.Kyuyo.ServiceContract
{
    /// <summary>
    /// 給与側が公開するサービス (年調モジュールから呼び出される)
    /// </summary>
    [ServiceContract]
    public interface IKyuyoService
    {
        /// <summary>
        /// 現在の作業年 (ホストコントローラが設定する)
        /// </summary>
        int CurrentServiceYear { get; set; }

        /// <summary>
        /// 新改画面を開く際に表示する従業員と画面の種類 (ホストコントローラが設定する)
        /// </summary>
        ShinkokushoView ShinkokushoView { get; set; }

        /// <summary>
        /// The two properties above carry no OperationContract, so they are not part of the wire
        /// contract; only code holding the service object can set them, and a remote caller has
        /// only GetShinkokushoView for reading a view.
        /// </summary>
        [OperationContract]
        void Initialize();

        /// <summary>
        /// Operation names must stay unique because WCF allows no overloads in a contract; renaming
        /// a method changes the action that clients built against the old name send.
        /// </summary>
        [OperationContract]
        CalculateAnnualIncomeResult CalculateAnnualIncome(List<long> employeeIDs);

        /// <summary>
        /// Void operations are still two-way by default, so the caller waits until the service
        /// finishes and sees its faults.
        /// </summary>
        [OperationContract]
        void NotifyNenchoModuleOpened();

        [OperationContract]
        void NotifyNenchoModuleClosing();

        /// <summary>
        /// The window handle travels as a number and identifies a window only within the caller's
        /// desktop session.
        /// </summary>
        [OperationContract]
        void ActivateNenchoModule(IntPtr hwnd);

        [OperationContract]
        void ActivateKyuyoMainUnit();

        [OperationContract]
        OpenViewResult OpenSpecificView(KyuyoViewKind viewKind, bool isAsync);

        [OperationContract]
        ShinkokushoView GetShinkokushoView();

        /// <summary>
        /// Parameter names become element names in the request message, so these non-ASCII names
        /// are part of the contract and must match on both sides.
        /// </summary>
        [OperationContract]
        decimal CalculateNenzeigaku(decimal 差引課税給与所得金額);

        [OperationContract]
        decimal CalculateKyuyoShotokuKojogoKingaku(decimal 課税支給合計金額);

        [OperationContract]
        AdjustTaxResultContainerData AdjustTax(AdjustTaxParamContainerData containerData);

        [OperationContract]
        CommonMasterContainerData GetCommonMasterContainerData();

        /// <summary>
        /// Nested container types are serialized as their own contracts; Get returns a copy, and
        /// the matching Set sends the object back as a whole.
        /// </summary>
        [OperationContract]
        CommonMasterContainerData.CompanyInfoData GetCompanyInfoData();

        [OperationContract]
        void SetCompanyInfoData(CommonMasterContainerData.CompanyInfoData companyInfoData);

        [OperationContract]
        CommonMasterContainerData.ResidentTaxBudgetAccount GetResidentTaxBudgetAccount();

        [OperationContract]
        void SetResidentTaxBudgetAccount(CommonMasterContainerData.ResidentTaxBudgetAccount rtbAccount);

        [OperationContract]
        CommonMasterContainerData.DepartmentInfoData GetDepartmentInfoData();

        [OperationContract]
        CommonMasterContainerData.BudgetAccountInfoData GetBudgetAccountInfoData();

        [OperationContract]
        CommonMasterContainerData.SimeGroupInfoData GetSimeGroupInfoData();

        [OperationContract]
        int GetCurrentNenchoYear();

        [OperationContract]
        CommonMasterContainerData.SalaryPaymentRule GetPaymentRuleData();

        /// <summary>
        /// The range is a nested enum; its member names are what goes over the wire, so renaming
        /// one breaks the exchange.
        /// </summary>
        [OperationContract]
        void SetCalculationRange(CommonMasterContainerData.SalaryPaymentRule.集計範囲区分 range);

        [OperationContract]
        LabelFilterContainerData GetLabelFilterContainerData();

        [OperationContract]
        LabelFilterContainerData.FilteringConditionData GetFilteringConditionData(long filterID);

        [OperationContract]
        void SetFilteringConditionData(LabelFilterContainerData.FilteringConditionData filterData);

        /// <summary>
        /// The Remove operations send only an id and no container.
        /// </summary>
        [OperationContract]
        void RemoveFilteringConditionData(long containerID);

        [OperationContract]
        LabelFilterContainerData.FilteringConditionData.FilteringConditionAttachedItemData GetFilteringConditionAttachedItemData(long itemID);

        [OperationContract]
        void SetFilteringConditionAttachedItemData(LabelFilterContainerData.FilteringConditionData.FilteringConditionAttachedItemData item);

        [OperationContract]
        void RemoveFilteringConditionAttachedItemData(long itemID);

        [OperationContract]
        LabelColorContainerData GetLabelColorContainerData();

        [OperationContract]
        PortalEmployeeListContainerData GetPortalEmployeeListContainerData();

        [OperationContract]
        EmployeeBasicInfoData GetEmployeeBasicInfoData(long empID);

        [OperationContract]
        EmployeeNenchoStatusData GetEmployeeNenchoStatusData(long empID);

        [OperationContract]
        void SetPortalEmployeeContainerData(PortalEmployeeContainerData containerData);

        [OperationContract]
        ShinkokushoCommonMasterContainerData GetShinkokushoCommonMasterContainerData();

        [OperationContract]
        ShinkokushoEmployeeInfoContainerData GetShinkokushoEmployeeInfoContainerData(long empID);

        [OperationContract]
        FuyoKojoShinkokushoContainerData GetFuyoKojoShinkokushoContainerData(long empID);

        [OperationContract]
        FuyoKojoShinkokushoContainerListData GetFuyoKojoShinkokushoContainerListData(List<long> employeeIdList);

        [OperationContract]
        void SetFuyoKojoShinkokushoContainerData(FuyoKojoShinkokushoContainerData containerData);

        [OperationContract]
        HokenryoKojoShinkokushoContainerData GetHokenryoKojoShinkokushoContainerData(long empID);

        [OperationContract]
        void SetHokenryoKojoShinkokushoContainerData(HokenryoKojoShinkokushoContainerData containerData);

        [OperationContract]
        JutakuLoanShinkokushoContainerData GetJutakuLoanShinkokushoContainerData(long empID);

        [OperationContract]
        void SetJutakuLoanShinkokushoContainerData(JutakuLoanShinkokushoContainerData containerData);

        [OperationContract]
        ZenshokuInfoContainerData GetZenshokuInfoContainerData(long empID);

        [OperationContract]
        void SetZenshokuInfoContainerData(ZenshokuInfoContainerData containerData);

        [OperationContract]
        GensenChoshuhyoEmployees GetGensenChoshuhyoEmployeesData();

        [OperationContract]
        GensenChoshuhyoContainerData GetGensenChoshuhyoContainerData(List<long> EmployeeIds);

        [OperationContract]
        GensenChoshuhyoInfoData GetGensenChoshuhyoInfoData(long employeeId);

        [OperationContract]
        void SetGensenChoshuhyoContainerData(GensenChoshuhyoContainerData containerData);

        [OperationContract]
        LockStatusContainerData GetLockStatusContainerData(List<long> EmployeeIds);

        [OperationContract]
        AdjustTaxInfoContainerData GetAdjustTaxInfoContainerData();

        [OperationContract]
        ChinginDaichoContainerData GetChinginDaichoContainerData(List<long> employeeIdList);

        [OperationContract]
        NenchoSummaryContainerData GetNenchoSummaryContainerData(List<long> employeeIdList);

        [OperationContract]
        PaymentSummaryContainerData GetPaymentSummaryContainerData(List<long> employeeIdList);

        [OperationContract]
        void SetPaymentSummaryContainerData(PaymentSummaryContainerData summaryContainer);

        [OperationContract]
        KintaiSummaryContainerData GetKintaiSummaryContainerData(List<long> employeeIdList);

        [OperationContract]
        MeisaiKomokuContainerData GetMeisaiKomokuContainerData();

        [OperationContract]
        WithholdingDataContainerData GetWithholdingDataContainerData();

        /// <summary>
        /// Unlike the other Set operations, this one returns a bool to the caller.
        /// </summary>
        [OperationContract]
        bool SetWithholdingDataContainerData(WithholdingDataContainerData data);

        [OperationContract]
        KyuyoShiharaiSokatsuhyoContainer GetKyuyoShiharaiSokatsuhyoContainerData(bool includeLittlePay);

        /// <summary>
        /// Returns a nested part of the container rather than the container itself; the Get and Set
        /// below handle the whole container.
        /// </summary>
        [OperationContract]
        HouteiChoshoGokeiHyoContainerData.給与所得の源泉徴収票合計表Type CalculateGensenChoshuhyoGokeihyo();

        [OperationContract]
        HouteiChoshoGokeiHyoContainerData GetHouteiChoshoGokeiHyoContainerData();

        [OperationContract]
        void SetHouteiChoshoGokeiHyoContainerData(HouteiChoshoGokeiHyoContainerData containerData);

        [OperationContract]
        HouteiChoshoGokeiHyoUchiwakeContainerData GetHouteiChoshoGokeiHyoUchiwakeContainerData();
    }
}
