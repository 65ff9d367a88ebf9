// Stand-in for the payroll host's data contracts (Obtato.Kyuyo.DataContract): common master data.
namespace Obtato.Kyuyo.DataContract
{
    public class CommonMasterContainerData
    {
        public class CompanyInfoData { }

        public class ResidentTaxBudgetAccount { }

        public class DepartmentInfoData { }

        public class BudgetAccountInfoData { }

        public class SimeGroupInfoData { }

        public class SalaryPaymentRule
        {
            public enum 集計範囲区分
            {
                支給日,
                計算期間,
            }

            public 集計範囲区分 集計範囲 { get; set; }
        }
    }
}
