/*
 * Writes a YmProduct as DataContractSerializer XML to a file, replacing any existing file; the
 * using block closes the stream even when writing throws.
 */
using System.IO;
using System.Runtime.Serialization;

namespace Obtato.YmWorkflow.UpdateFireworks
{
    /// <summary>
    /// YmProduct をファイルに保存します。
    /// </summary>
    public static class YmProductSerializer
    {
        public static void Serialize(YmProduct product, string path)
        {
            using (FileStream stream = new FileStream(path, FileMode.Create, FileAccess.Write))
            {
                new DataContractSerializer(typeof(YmProduct)).WriteObject(stream, product);
            }
        }
    }
}
