// Stand-in for the payroll host's data contracts (Obtato.Kyuyo.DataContract): label filters. The ids
// are what the stand-in adapters file them under.
namespace Obtato.Kyuyo.DataContract
{
    public class LabelFilterContainerData
    {
        public class FilteringConditionData
        {
            public long FilterID { get; set; }

            public class FilteringConditionAttachedItemData
            {
                public long ItemID { get; set; }
            }
        }
    }
}
