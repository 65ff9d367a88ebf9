// Stand-in for the payroll host's data contracts (Obtato.Kyuyo.DataContract): the statutory summary table.
namespace Obtato.Kyuyo.DataContract
{
    public class HouteiChoshoGokeiHyoContainerData
    {
        public class 給与所得の源泉徴収票合計表Type { }
    }
}
