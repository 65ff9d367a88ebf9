/*
 * Serializable holder of one MSKB name; UpdateModuleInfo creates it only when the entry gives a
 * name.
 */
using System.Runtime.Serialization;

namespace Obtato.YmWorkflow.UpdateFireworks
{
    /// <summary>
    /// Microsoft 社の更新プログラムの情報です。
    /// </summary>
    [DataContract]
    public class MSKBInfo
    {
        [DataMember]
        public string MSKBName { get; set; }
    }
}
