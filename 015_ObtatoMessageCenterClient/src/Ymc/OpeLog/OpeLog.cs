/*
 * Holds the names of the operation-log targets (the pages that were opened) as string constants.
 */
namespace Obtato.MessageCenter.Client.Ymc.OpeLog
{
    /// <summary>
    /// 操作ログの対象（開いたページ）
    /// </summary>
    public static class OpeLog
    {
        /// <summary>
        /// Each value is the same text as its constant's name. As const values, they are copied
        /// into calling code when that code is compiled.
        /// </summary>
        public const string MC_ADDON = "MC_ADDON";

        public const string MC_IMPORT_SUPPORT = "MC_IMPORT_SUPPORT";

        public const string MC_OPTION = "MC_OPTION";

        public const string MC_OP_EFFICIENCY = "MC_OP_EFFICIENCY";

        public const string MC_REGINFO_CHANGE = "MC_REGINFO_CHANGE";

        public const string MC_SEMINAR = "MC_SEMINAR";

        public const string MC_SHOP = "MC_SHOP";

        public const string ODLDSP = "ODLDSP";

        public const string PAP = "PAP";
    }
}
