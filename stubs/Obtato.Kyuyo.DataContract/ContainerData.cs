// Stand-in for the payroll host's data contracts (Obtato.Kyuyo.DataContract): the containers that
// KyuyoService hands through. Only the per-employee ones carry the id they are filed under.
namespace Obtato.Kyuyo.DataContract
{
    public class CalculateAnnualIncomeResult { }

    public class AdjustTaxParamContainerData { }

    public class AdjustTaxResultContainerData { }

    public class AdjustTaxInfoContainerData { }

    public class LockStatusContainerData { }

    public class LabelColorContainerData { }

    public class PortalEmployeeListContainerData { }

    public class PortalEmployeeContainerData { }

    public class EmployeeBasicInfoData { }

    public class EmployeeNenchoStatusData { }

    public class ShinkokushoCommonMasterContainerData { }

    public class ShinkokushoEmployeeInfoContainerData { }

    public class FuyoKojoShinkokushoContainerData
    {
        public long EmployeeID { get; set; }
    }

    public class FuyoKojoShinkokushoContainerListData { }

    public class HokenryoKojoShinkokushoContainerData
    {
        public long EmployeeID { get; set; }
    }

    public class JutakuLoanShinkokushoContainerData
    {
        public long EmployeeID { get; set; }
    }

    public class ZenshokuInfoContainerData
    {
        public long EmployeeID { get; set; }
    }

    public class GensenChoshuhyoEmployees { }

    public class GensenChoshuhyoContainerData { }

    public class GensenChoshuhyoInfoData { }

    public class ChinginDaichoContainerData { }

    public class NenchoSummaryContainerData { }

    public class PaymentSummaryContainerData { }

    public class KintaiSummaryContainerData { }

    public class MeisaiKomokuContainerData { }

    public class WithholdingDataContainerData { }

    public class KyuyoShiharaiSokatsuhyoContainer { }

    public class HouteiChoshoGokeiHyoUchiwakeContainerData { }
}
