namespace Obtato.CommonApp.CCProxy.Communication.DataDef
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>
    /// サービスの契約の一覧
    /// </summary>
    [CollectionDataContract]
    public class ContractInfoListMyportal : List<ContractInfoMypage>
    {
    }
}
