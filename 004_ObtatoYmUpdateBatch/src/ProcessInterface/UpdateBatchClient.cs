/*
 * Abstract source of the update batch's input. A subclass supplies the UpdateBatchContext and
 * installs the network security token that came with it. Dispose runs the subclass cleanup at most
 * once and then marks the instance as disposed.
 */
using System;
using Obtato.YmWorkflow.Services;
using Obtato.YmWorkflow.UpdateFireworks;

namespace Obtato.YmUpdateBatch.ProcessInterface
{
    /// <summary>
    /// アップデートモジュールのインストールを行うアプリケーションに対して、情報を通知するためのアプリケーションランナーが
    /// 実装すべき処理を提供する抽象基底クラスです。
    /// </summary>
    internal abstract class UpdateBatchClient : IDisposable
    {
        /// <summary>
        /// 保持しているコンテキストを取得します。
        /// </summary>
        public abstract UpdateBatchContext Context {
            get;
        }

        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        protected UpdateBatchClient()
        {
            this.IsDisposed = false;
        }

        /// <summary>
        /// ネットワークセキュリティトークンを初期化します。
        /// </summary>
        public abstract void InitializeNetworkSecurityToken();

        /// <summary>
        /// アンマネージ リソースの解放に関連付けられているアプリケーション定義のタスクを実行します。
        /// </summary>
        /// <param name="disposing">アンマネージリソースを解放する場合は、true。そうでなければ、false。</param>
        protected abstract void Dispose(bool disposing);

        /// <summary>
        /// 既に解放されているか判定する値を取得します。
        /// </summary>
        public bool IsDisposed {
            get;
            private set;
        }

        /// <summary>
        /// アンマネージ リソースの解放に関連付けられているアプリケーション定義のタスクを実行します。
        /// </summary>
        public void Dispose()
        {
            // The flag is set only after Dispose(true) returns, so if the cleanup throws, a later
            // Dispose call runs it again.
            if (this.IsDisposed == false) {
                this.Dispose(true);
                this.IsDisposed = true;
            }
        }
    }
}
