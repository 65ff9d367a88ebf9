/*
 * Data contract holding only the access token. The static file path and the existence check sit
 * beside it but are not serialized.
 */
namespace Obtato.CommonApp.CCProxy.Communication.DataDef
{
    using System;
    using System.IO;
    using System.Runtime.Serialization;

    /// <summary>
    /// アクセストークン（ログイン中はユーザーのアプリケーションデータにファイルがある）
    /// </summary>
    [DataContract]
    public class TokenInfo
    {
        [DataMember]
        public string AccessToken { get; set; }

        /// <summary>
        /// トークンファイルのパス
        /// </summary>
        public static string FileName
        {
            // Points into the user's roaming application data folder and is recomputed on each
            // access. Exists only tests whether the file is there.
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Obtato", "CommonApp", "Token.dat"); }
        }

        /// <summary>
        /// トークンファイルがあるかどうか
        /// </summary>
        public static bool Exists()
        {
            return File.Exists(FileName);
        }
    }
}
