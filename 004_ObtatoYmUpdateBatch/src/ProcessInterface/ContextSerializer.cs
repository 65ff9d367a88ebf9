/*
 * Writes and reads the state handed to the update batch as a file: an UpdateBatchContext paired
 * with the current WCF security token. The pair is serialized with DataContractSerializer and
 * encrypted with Rijndael under a fixed key and IV that both methods share. Serialize and
 * Deserialize must use the same key, IV and Context shape, or the file cannot be read back.
 */
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Security.Cryptography;
using Obtato.YmWorkflow.Services;
using Obtato.YmWorkflow.UpdateFireworks;

namespace Obtato.YmUpdateBatch.ProcessInterface
{
    /// <summary>
    /// アップデートモジュールのインストールに必要な情報をシリアライズ／デシリアライズするクラスです。
    /// </summary>
    internal class ContextSerializer
    {
        /// <summary>
        /// Wrapper written to the file. Its private setters are filled by the constructor when
        /// writing and by DataContractSerializer when reading, which does not call this
        /// constructor.
        /// </summary>
        [DataContract]
        internal class Context
        {
            public Context(UpdateBatchContext updateBatchContext, string securityToken)
            {
                UpdateBatchContext = updateBatchContext;
                SecurityToken = securityToken;
            }

            [DataMember]
            public UpdateBatchContext UpdateBatchContext {
                get;
                private set;
            }

            [DataMember]
            public string SecurityToken {
                get;
                private set;
            }
        }

        static readonly byte[] key = new byte[32] /* KEY_PLACEHOLDER */;
        static readonly byte[] iv = new byte[16] /* IV_PLACEHOLDER */;

        public static void Serialize(string path, UpdateBatchContext context)
        {
            // With RijndaelManaged's default 128-bit block, CBC mode and PKCS7 padding, the
            // 16-byte IV matches the block size and the 32-byte key gives a 256-bit key.
            var algorithm = new RijndaelManaged();

            // FileMode.Create overwrites any existing file at path.
            using (var fs = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.Read)) {
                using (var transform = algorithm.CreateEncryptor(ContextSerializer.key, ContextSerializer.iv)) {
                    using (var sw = new CryptoStream(fs, transform, CryptoStreamMode.Write)) {
                        var serializer = new DataContractSerializer(typeof(ContextSerializer.Context));
                        var temp = new ContextSerializer.Context(context, WCFSecurityToken.GetToken());
                        serializer.WriteObject(sw, temp);
                        // Flush does not write the final padded block; disposing the CryptoStream
                        // does, so the file is complete only once the using block ends.
                        sw.Flush();
                    }
                }
            }
        }

        public static Context Deserialize(string path)
        {
            Context context = null;

            var algorithm = new RijndaelManaged();

            using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read)) {
                using (var transform = algorithm.CreateDecryptor(ContextSerializer.key, ContextSerializer.iv)) {
                    using (var sr = new CryptoStream(fs, transform, CryptoStreamMode.Read)) {
                        var serializer = new DataContractSerializer(typeof(ContextSerializer.Context));
                        // The result is null if the decoded object is not a Context; a file that
                        // does not decrypt or parse throws instead.
                        context = serializer.ReadObject(sr) as ContextSerializer.Context;
                    }
                }
            }

            return context;
        }

    }
}
