// Stand-in for the payroll host's data adapters (Obtato.Kyuyo.MainUnit.BizService): each keeps what it
// is given in HostDatabase (per year where the call names one) and hands it back on the next get;
// a get with nothing kept returns null.
using System;
using System.Collections.Generic;
using Obtato.Kyuyo.DataContract;

namespace Obtato.Kyuyo.MainUnit.BizService
{
    public static class CommonMasterContainerAdapter
    {
        public static CommonMasterContainerData GetCommonMasterContainerData() { return HostDatabase.Load<CommonMasterContainerData>(); }

        public static CommonMasterContainerData.CompanyInfoData GetCompanyInfoData() { return HostDatabase.Load<CommonMasterContainerData.CompanyInfoData>(); }

        public static void SetCompanyInfoData(CommonMasterContainerData.CompanyInfoData data) { HostDatabase.Save(data); }

        public static CommonMasterContainerData.ResidentTaxBudgetAccount GetResidentTaxBudgetAccount() { return HostDatabase.Load<CommonMasterContainerData.ResidentTaxBudgetAccount>(); }

        public static void SetResidentTaxBudgetAccount(CommonMasterContainerData.ResidentTaxBudgetAccount data) { HostDatabase.Save(data); }

        public static CommonMasterContainerData.DepartmentInfoData GetDepartmentInfoData() { return HostDatabase.Load<CommonMasterContainerData.DepartmentInfoData>(); }

        public static CommonMasterContainerData.BudgetAccountInfoData GetBudgetAccountInfoData() { return HostDatabase.Load<CommonMasterContainerData.BudgetAccountInfoData>(); }

        public static CommonMasterContainerData.SimeGroupInfoData GetSimeGroupInfoData() { return HostDatabase.Load<CommonMasterContainerData.SimeGroupInfoData>(); }

        /// <summary>年調年度: 年末調整はその暦年について行う</summary>
        public static int GetNenchoNendo() { return DateTime.Today.Year; }

        public static CommonMasterContainerData.SalaryPaymentRule GetPaymentRuleData() { return HostDatabase.Load<CommonMasterContainerData.SalaryPaymentRule>(); }

        public static void SetCalculationRange(CommonMasterContainerData.SalaryPaymentRule.集計範囲区分 range)
        {
            var rule = HostDatabase.Load<CommonMasterContainerData.SalaryPaymentRule>() ?? new CommonMasterContainerData.SalaryPaymentRule();
            rule.集計範囲 = range;
            HostDatabase.Save(rule);
        }
    }

    public static class LabelFilterContainerAdapter
    {
        public static LabelFilterContainerData GetLabelFilterContainerData() { return HostDatabase.Load<LabelFilterContainerData>(); }

        public static LabelFilterContainerData.FilteringConditionData GetFilteringConditionData(int filterID) { return HostDatabase.Load<LabelFilterContainerData.FilteringConditionData>(0, filterID); }

        public static void SetFilteringConditionData(ref LabelFilterContainerData.FilteringConditionData data) { HostDatabase.Save(data, 0, data.FilterID); }

        public static void RemoveFilteringConditionData(int filterID) { HostDatabase.Remove<LabelFilterContainerData.FilteringConditionData>(filterID); }

        public static LabelFilterContainerData.FilteringConditionData.FilteringConditionAttachedItemData GetFilteringConditionItemData(int itemID) { return HostDatabase.Load<LabelFilterContainerData.FilteringConditionData.FilteringConditionAttachedItemData>(0, itemID); }

        public static void SetFilteringConditionItemData(ref LabelFilterContainerData.FilteringConditionData.FilteringConditionAttachedItemData item) { HostDatabase.Save(item, 0, item.ItemID); }

        public static void RemoveFilteringConditionItemData(int itemID) { HostDatabase.Remove<LabelFilterContainerData.FilteringConditionData.FilteringConditionAttachedItemData>(itemID); }
    }

    public static class NenchoLabelColorAdapter
    {
        public static LabelColorContainerData GetLabelColorContainerData() { return HostDatabase.Load<LabelColorContainerData>(); }
    }

    public static class PortalEmployeeAdapter
    {
        public static PortalEmployeeListContainerData GetPortalEmployeeListContainerData(int year) { return HostDatabase.Load<PortalEmployeeListContainerData>(year); }

        public static EmployeeBasicInfoData GetEmployeeBasicInfoData(int year, int empID) { return HostDatabase.Load<EmployeeBasicInfoData>(year, empID); }

        public static EmployeeNenchoStatusData GetEmployeeNenchoStatusData(int year, int empID) { return HostDatabase.Load<EmployeeNenchoStatusData>(year, empID); }

        public static void SetPortalEmployeeContainerData(int year, ref PortalEmployeeContainerData data) { HostDatabase.Save(data, year); }
    }

    public static class ShinkokushoCommonMasterAdapter
    {
        public static ShinkokushoCommonMasterContainerData GetShinkokushoCommonMasterContainerData() { return HostDatabase.Load<ShinkokushoCommonMasterContainerData>(); }
    }

    public static class ShinkokushoEmployeeInfoContainerAdapter
    {
        public static ShinkokushoEmployeeInfoContainerData GetShinkokushoEmployeeInfoContainerData(int empID) { return HostDatabase.Load<ShinkokushoEmployeeInfoContainerData>(0, empID); }
    }

    public static class FuyoKojoShinkokushoContainerAdapter
    {
        public static FuyoKojoShinkokushoContainerData GetFuyoKojoShinkokushoContainerData(int empID) { return HostDatabase.Load<FuyoKojoShinkokushoContainerData>(0, empID); }

        /// <summary>
        /// In this stub employeeIdList is ignored: every call returns the one object kept under
        /// year 0 and id 0, or null, whatever ids it names.
        /// </summary>
        public static FuyoKojoShinkokushoContainerListData GetFuyoKojoShinkokushoContainerListData(List<long> employeeIdList) { return HostDatabase.Load<FuyoKojoShinkokushoContainerListData>(); }

        public static void SetFuyoKojoShinkokushoContainerData(ref FuyoKojoShinkokushoContainerData data) { HostDatabase.Save(data, 0, data.EmployeeID); }
    }

    public static class HokenryoKojoShinkokushoContainerAdapter
    {
        public static HokenryoKojoShinkokushoContainerData GetHokenryoKojoShinkokushoContainerData(int year, int empID) { return HostDatabase.Load<HokenryoKojoShinkokushoContainerData>(year, empID); }

        public static void SetHokenryoKojoShinkokushoContainerData(int year, ref HokenryoKojoShinkokushoContainerData data) { HostDatabase.Save(data, year, data.EmployeeID); }
    }

    public static class JutakuLoanShinkokushoAdapter
    {
        public static JutakuLoanShinkokushoContainerData GetJutakuLoanShinkokushoContainerData(int year, int empID) { return HostDatabase.Load<JutakuLoanShinkokushoContainerData>(year, empID); }

        public static void SetJutakuLoanShinkokushoContainerData(int year, ref JutakuLoanShinkokushoContainerData data) { HostDatabase.Save(data, year, data.EmployeeID); }
    }

    public static class ZenshokuAdapter
    {
        public static ZenshokuInfoContainerData GetZenshokuInfoContainerData(int empID) { return HostDatabase.Load<ZenshokuInfoContainerData>(0, empID); }

        public static void SetZenshokuInfoContainerData(ref ZenshokuInfoContainerData data) { HostDatabase.Save(data, 0, data.EmployeeID); }
    }

    public static class GensenChoshuContainerAdapter
    {
        public static GensenChoshuhyoEmployees GetGensenChoshuhyoEmployeesData(int year) { return HostDatabase.Load<GensenChoshuhyoEmployees>(year); }

        /// <summary>
        /// employeeIds is ignored in this stub; only year picks what comes back.
        /// </summary>
        public static GensenChoshuhyoContainerData GetGensenChoshuhyoContainerData(int year, List<long> employeeIds) { return HostDatabase.Load<GensenChoshuhyoContainerData>(year); }

        public static GensenChoshuhyoInfoData GetGensenChoshuhyoContainerDataOfEmployee(long employeeId) { return HostDatabase.Load<GensenChoshuhyoInfoData>(0, employeeId); }

        public static void SetGensenChoshuhyoContainerData(GensenChoshuhyoContainerData data) { HostDatabase.Save(data); }
    }

    public static class ChinginDaichoContainerAdapter
    {
        /// <summary>
        /// employeeIdList is ignored in this stub; every call gets the same kept object or null.
        /// </summary>
        public static ChinginDaichoContainerData GetChinginDaichoContainerData(List<long> employeeIdList) { return HostDatabase.Load<ChinginDaichoContainerData>(); }
    }

    public static class NenchoSummaryAdapter
    {
        /// <summary>
        /// employeeIdList is ignored in this stub; only year keys the result.
        /// </summary>
        public static NenchoSummaryContainerData GetNenchoSummaryContainerData(List<long> employeeIdList, int year) { return HostDatabase.Load<NenchoSummaryContainerData>(year); }
    }

    public static class PaymentSummaryAdapter
    {
        /// <summary>
        /// employeeIdList is ignored in this stub; only year keys the result.
        /// </summary>
        public static PaymentSummaryContainerData GetPaymentSummaryContainerData(List<long> employeeIdList, int year) { return HostDatabase.Load<PaymentSummaryContainerData>(year); }

        public static void SetPaymentSummaryContainerData(PaymentSummaryContainerData data, int year) { HostDatabase.Save(data, year); }
    }

    public static class KintaiSummaryAdapter
    {
        /// <summary>
        /// employeeIdList is ignored in this stub.
        /// </summary>
        public static KintaiSummaryContainerData GetKintaiSummaryContainerData(List<long> employeeIdList) { return HostDatabase.Load<KintaiSummaryContainerData>(); }
    }

    public static class MeisaiKomokuContainerAdapter
    {
        public static MeisaiKomokuContainerData GetMeisaiKomokuContainerData() { return HostDatabase.Load<MeisaiKomokuContainerData>(); }
    }

    public static class WithholdingDataAdapter
    {
        public static WithholdingDataContainerData GetWithholdingDataContainerData() { return HostDatabase.Load<WithholdingDataContainerData>(); }

        /// <summary>
        /// In this stub the save cannot fail and the result is always true.
        /// </summary>
        public static bool SetWithholdingDataContainerData(WithholdingDataContainerData data) { HostDatabase.Save(data); return true; }
    }

    public static class KyuyoShiharaiSokatsuhyoAdapter
    {
        /// <summary>
        /// includeLittlePay is ignored in this stub; both values give the same kept object or null.
        /// </summary>
        public static KyuyoShiharaiSokatsuhyoContainer GetKyuyoShiharaiSokatsuhyoContainerData(bool includeLittlePay) { return HostDatabase.Load<KyuyoShiharaiSokatsuhyoContainer>(); }
    }
}
