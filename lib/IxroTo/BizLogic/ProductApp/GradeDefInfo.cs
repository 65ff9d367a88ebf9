namespace Obtato.IxroTo.BizLogic.ProductApp
{
    /// <summary>
    /// 製品グレードの定義情報です。
    /// </summary>
    public class GradeDefInfo
    {
        public GradeDefInfo(long productID)
        {
            ProductID = productID;
        }

        /// <summary>製品 ID</summary>
        public long ProductID { get; private set; }
    }
}
