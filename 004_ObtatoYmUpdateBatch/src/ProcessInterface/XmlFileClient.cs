/*
 * Reads the batch input from an encrypted file written by ContextSerializer.Serialize, exposes its
 * context and token, and deletes the file on dispose.
 */
using System.IO;
using Obtato.YmWorkflow.Services;
using Obtato.YmWorkflow.UpdateFireworks;

namespace Obtato.YmUpdateBatch.ProcessInterface
{
    /// <summary>
    /// 入力ストリームを使用して、コンテキスト情報をデシリアライズして
    /// アップデートモジュールのインストールを行うクライアント実装を提供します。
    /// </summary>
    internal class XmlFileClient : UpdateBatchClient
    {
        private string path;
        private ContextSerializer.Context context;

        /// <summary>
        /// 指定したパスを参照して、インスタンスを初期化します。
        /// </summary>
        /// <param name="path">入力情報を出力しているファイルのパス。</param>
        public XmlFileClient(string path)
        {
            this.path = path;
            // The file is read immediately, so it must exist when the client is built; later
            // changes to the file are not seen.
            this.context = ContextSerializer.Deserialize(path);
        }

        /// <summary>
        /// 保持しているコンテキストを取得します。
        /// </summary>
        public override UpdateBatchContext Context {
            get { return this.context.UpdateBatchContext; }
        }

        /// <summary>
        /// ネットワークセキュリティトークンを初期化します。
        /// </summary>
        public override void InitializeNetworkSecurityToken()
        {
            var token = this.context.SecurityToken;
            // Hands back to WCFSecurityToken the token that Serialize took from
            // WCFSecurityToken.GetToken when the file was written.
            WCFSecurityToken.SetToken(token);
        }

        /// <summary>
        /// アンマネージ リソースの解放に関連付けられているアプリケーション定義のタスクを実行します。
        /// </summary>
        /// <param name="disposing">アンマネージリソースを解放する場合は、true。そうでなければ、false。</param>
        protected override void Dispose(bool disposing)
        {
            // Deletes the input file whatever the value of disposing; File.Delete does nothing if
            // the file is already gone.
            System.IO.File.Delete(this.path);
        }
    }
}
