/*
 * The code pair that every log entry of the suite carries: a main code for the event and an
 * optional sub code for the place within it.
 */
namespace Obtato.IxroTo.Log
{
    /// <summary>
    /// メンテナンスコードを扱うクラス
    /// </summary>
    public class MaintenanceCode
    {
        public int MainCode
        {
            get;
            private set;
        }

        public int SubCode
        {
            get;
            private set;
        }

        public MaintenanceCode(int mainCode)
        {
            this.MainCode = mainCode;
        }

        public MaintenanceCode(int mainCode, int subCode)
        {
            this.MainCode = mainCode;
            this.SubCode = subCode;
        }

        /// <summary>
        /// (19302, 0) gives "19302" and (19302, 1) gives "19302-1".
        /// </summary>
        public override string ToString()
        {
            if (this.SubCode == 0)
            {
                return this.MainCode.ToString();
            }
            return string.Format("{0}-{1}", MainCode, SubCode);
        }
    }
}
