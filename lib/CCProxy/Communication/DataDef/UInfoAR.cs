/*
 * Data contract grouping the user's contract list with a list of business-group entries, each of
 * which carries its own contract list.
 */
namespace Obtato.CommonApp.CCProxy.Communication.DataDef
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>
    /// ログインユーザーの情報（契約と事業グループ）
    /// </summary>
    [DataContract]
    public class UInfoAR
    {
        [DataMember]
        public ContractInfoListMyportal ContractInfoList { get; set; }

        [DataMember]
        public List<UserBnsData> UserBnsDataList { get; set; }
    }
}
