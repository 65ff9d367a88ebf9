/*
 * Data contract whose single member is the contract list belonging to one business group.
 */
namespace Obtato.CommonApp.CCProxy.Communication.DataDef
{
    using System.Runtime.Serialization;

    /// <summary>
    /// ユーザーが属する事業グループ
    /// </summary>
    [DataContract]
    public class UserBnsData
    {
        [DataMember]
        public ContractInfoListMyportal ContractInfoList { get; set; }
    }
}
