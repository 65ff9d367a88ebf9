/*
 * Holds the number of trial days left, fixed when the object is built.
 */
namespace Obtato.IxroTo.BizLogic.Activation
{
    /// <summary>
    /// 試用期間の情報です。
    /// </summary>
    public class TrialTermInfo
    {
        public TrialTermInfo(int remain)
        {
            Remain = remain;
        }

        /// <summary>試用期間の残り日数</summary>
        public int Remain { get; private set; }
    }
}
