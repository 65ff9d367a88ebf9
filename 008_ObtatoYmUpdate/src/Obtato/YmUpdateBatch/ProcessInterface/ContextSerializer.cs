/*
 * Writes an UpdateBatchContext, together with the current WCF security token, to a file as
 * DataContract XML encrypted with Rijndael, and reads it back. Serialize and Deserialize share the
 * same static key and IV, so a file written by one is read by the other. The nested using blocks
 * close in reverse order, and closing the CryptoStream writes the final padded block before the
 * file stream closes.
 */
using System.IO;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using Obtato.YmWorkflow.Services;
using Obtato.YmWorkflow.UpdateFireworks;

namespace Obtato.YmUpdateBatch.ProcessInterface
{
	internal class ContextSerializer
	{
		// placeholder key
		private static readonly byte[] key = new byte[32];

		// placeholder iv
		private static readonly byte[] iv = new byte[16];

		public static void Serialize(string path, UpdateBatchContext context)
		{
			RijndaelManaged rijndaelManaged = new RijndaelManaged();
			using (FileStream baseStream = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.Read))
			{
				using (ICryptoTransform transform = rijndaelManaged.CreateEncryptor(key, iv))
				{
					using (CryptoStream cryptoStream = new CryptoStream(baseStream, transform, CryptoStreamMode.Write))
					{
						DataContractSerializer dataContractSerializer = new DataContractSerializer(typeof(Context));
						// The token is taken at write time, so the file carries the token that was
						// current then.
						Context @object = new Context(context, WCFSecurityToken.GetToken());
						dataContractSerializer.WriteObject(cryptoStream, @object);
						cryptoStream.Flush();
					}
				}
			}
		}

		public static Context Deserialize(string path)
		{
			Context result = null;
			RijndaelManaged rijndaelManaged = new RijndaelManaged();
			using (FileStream baseStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				using (ICryptoTransform transform = rijndaelManaged.CreateDecryptor(key, iv))
				{
					using (CryptoStream cryptoStream = new CryptoStream(baseStream, transform, CryptoStreamMode.Read))
					{
						DataContractSerializer dataContractSerializer = new DataContractSerializer(typeof(Context));
						// Corrupt or truncated data makes decryption or parsing throw, and nothing
						// is caught here.
						result = (dataContractSerializer.ReadObject(cryptoStream) as Context);
					}
				}
			}
			return result;
		}

		/// <summary>
		/// DataContractSerializer fills the members through their private setters without running a
		/// constructor, so no parameterless constructor is needed.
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
			public UpdateBatchContext UpdateBatchContext { get; private set; }

			[DataMember]
			public string SecurityToken { get; private set; }
		}
	}
}
