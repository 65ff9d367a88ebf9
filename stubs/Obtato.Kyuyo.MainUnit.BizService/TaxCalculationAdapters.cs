// Stand-in for the payroll host's tax calculation adapters (Obtato.Kyuyo.MainUnit.BizService). The two
// amounts follow the 2014 income tax tables; the year-end runs over the host's database are not rebuilt
// and return empty results.
using System;
using System.Collections.Generic;
using Obtato.Kyuyo.DataContract;

namespace Obtato.Kyuyo.MainUnit.BizService
{
    public static class TaxCalculationAdapter
    {
        public static CalculateAnnualIncomeResult Calculate(List<long> employeeIDs)
        {
            return new CalculateAnnualIncomeResult();
        }

        /// <summary>算出年税額 (2014 年分の速算表)</summary>
        public static decimal CalculateNenzeiGaku(decimal 差引課税給与所得金額)
        {
            decimal x = 差引課税給与所得金額;
            if (x <= 0) return 0;
            if (x <= 1950000) return x * 0.05m;
            if (x <= 3300000) return x * 0.10m - 97500;
            if (x <= 6950000) return x * 0.20m - 427500;
            if (x <= 9000000) return x * 0.23m - 636000;
            if (x <= 18000000) return x * 0.33m - 1536000;
            return x * 0.40m - 2796000;
        }

        /// <summary>給与所得控除後の給与等の金額 (2014 年分)</summary>
        public static decimal CalculateKyuyoShotokuKojogoKingaku(decimal 課税支給合計金額)
        {
            decimal x = 課税支給合計金額;
            if (x < 651000) return 0;
            if (x < 1619000) return x - 650000;
            if (x < 1620000) return 969000;
            if (x < 1622000) return 970000;
            if (x < 1624000) return 972000;
            if (x < 1628000) return 974000;
            if (x < 6600000)
            {
                decimal a = Math.Floor(x / 4000) * 4000;
                if (a < 1800000) return a * 0.6m;
                if (a < 3600000) return a * 0.7m - 180000;
                return a * 0.8m - 540000;
            }
            if (x < 10000000) return x * 0.9m - 1200000;
            if (x < 15000000) return x * 0.95m - 1700000;
            return x - 2450000;
        }
    }

    public static class AdjustTaxAdapter
    {
        public static AdjustTaxResultContainerData AdjustTax(AdjustTaxParamContainerData containerData)
        {
            return new AdjustTaxResultContainerData();
        }

        /// <summary>
        /// employeeIds is ignored in this stub, and a new empty container comes back on every call.
        /// </summary>
        public static LockStatusContainerData GetLockStatusContainerData(List<long> employeeIds)
        {
            return new LockStatusContainerData();
        }

        /// <summary>
        /// In this stub every call gives a new empty container; nothing is read from HostDatabase.
        /// </summary>
        public static AdjustTaxInfoContainerData GetAdjustTaxInfoContainerData()
        {
            return new AdjustTaxInfoContainerData();
        }
    }

    public static class HouteiChoshoGokeiHyoAdapter
    {
        /// <summary>
        /// In this stub this returns a new empty table; nothing is computed.
        /// </summary>
        public static HouteiChoshoGokeiHyoContainerData.給与所得の源泉徴収票合計表Type CalculateGensenChoshuhyoGokeihyo()
        {
            return new HouteiChoshoGokeiHyoContainerData.給与所得の源泉徴収票合計表Type();
        }

        public static HouteiChoshoGokeiHyoContainerData GetHouteiChoshoGokeiHyoContainerData()
        {
            return HostDatabase.Load<HouteiChoshoGokeiHyoContainerData>();
        }

        public static void SetHouteiChoshoGokeiHyoContainerData(HouteiChoshoGokeiHyoContainerData containerData)
        {
            HostDatabase.Save(containerData);
        }

        public static HouteiChoshoGokeiHyoUchiwakeContainerData GetHouteiChoshoGokeiHyoUchiwakeContainerData()
        {
            return HostDatabase.Load<HouteiChoshoGokeiHyoUchiwakeContainerData>();
        }
    }
}
