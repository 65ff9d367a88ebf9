/*
 * Wraps an integer product ID, which can only be created through FromID, and derives a priority by
 * dropping its last three digits.
 */
namespace Obtato.CommonApp.CCProxy.Communication.DataDef
{
    /// <summary>
    /// 製品コード（千の位がシリーズ）
    /// </summary>
    public class ProductCode
    {
        private ProductCode(int id)
        {
            this.ID = id;
        }

        public int ID { get; private set; }

        /// <summary>
        /// 表示の優先順位（シリーズの順）
        /// </summary>
        public int Priority
        {
            // Uses integer division: ID 2105 gives 2 and ID 999 gives 0.
            get { return this.ID / 1000; }
        }

        public static ProductCode FromID(int id)
        {
            return new ProductCode(id);
        }
    }
}
