namespace Obtato.IxroTo.Log
{
    /// <summary>
    /// メンテナンスコード(ログの主コードと副コード)を表します。
    /// </summary>
    public class MaintenanceCode
    {
        public MaintenanceCode(int mainCode)
            : this(mainCode, 0)
        {
        }

        public MaintenanceCode(int mainCode, int subCode)
        {
            MainCode = mainCode;
            SubCode = subCode;
        }

        /// <summary>主コード</summary>
        public int MainCode { get; private set; }

        /// <summary>副コード</summary>
        public int SubCode { get; private set; }

        /// <summary>副コードが 0 のときは主コードだけ、それ以外は "主-副" を返します。</summary>
        public override string ToString()
        {
            return SubCode == 0 ? MainCode.ToString() : string.Format("{0}-{1}", MainCode, SubCode);
        }
    }
}
