/*
 * Data contract for one service contract entry, carrying service, menu and account values.
 * AccountNum is nullable, so it can be left empty.
 */
namespace Obtato.CommonApp.CCProxy.Communication.DataDef
{
    using System.Runtime.Serialization;

    /// <summary>
    /// サービスの契約
    /// </summary>
    [DataContract]
    public class ContractInfoMypage
    {
        [DataMember]
        public string SvcId { get; set; }

        [DataMember]
        public string SvcMenuId { get; set; }

        [DataMember]
        public long? AccountNum { get; set; }
    }
}
