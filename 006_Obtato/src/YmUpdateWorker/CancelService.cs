/*
 * Lets another process cancel the running background download by calling Cancel on a WCF named
 * pipe endpoint at a fixed address. The call raises CancelRequested, which BackgroundDownloader
 * forwards to its downloader. Start opens the host and Dispose closes it.
 */
using System;
using System.Linq;
using System.ServiceModel;
using Obtato.YmWorkflow.ProcessInterface;

namespace Obtato.YmUpdateWorker
{
    internal class CancelService : IDisposable
    {
        #region プライベートクラス定義

        /// <summary>
        /// キャンセルサービスコアです
        /// </summary>
        [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
        private class CancelServiceCore : ICancelService
        {
            #region イベント

            /// <summary>
            /// Cancel is what the remote caller invokes, and with no subscribers the call does
            /// nothing.
            /// </summary>
            public void Cancel()
            {
                if (CancelRequested != null)
                {
                    CancelRequested(this, EventArgs.Empty);
                }
            }

            public event EventHandler CancelRequested;

            #endregion イベント
        }

        #endregion プライベートクラス定義

        #region フィールド

        private CancelServiceCore core;
        private ServiceHost host;

        #endregion フィールド

        #region コンストラクタ

        /// <summary>
        /// インスタンスを初期化します
        /// </summary>
        public CancelService()
        {
            this.core = new CancelServiceCore();
            // Passing an existing object to ServiceHost requires InstanceContextMode.Single, so
            // every call reaches this same core and its handlers.
            this.host = new ServiceHost(this.core);

            Uri baseAddress = new Uri("net.pipe://Obtato.YmUpdateWorker/BackgroundDownload/Cancellation");

            NetNamedPipeBinding netBinding = new NetNamedPipeBinding(NetNamedPipeSecurityMode.Transport);
            this.host.AddServiceEndpoint(typeof(ICancelService), netBinding, baseAddress);
        }

        #endregion コンストラクタ

        #region イベント

        /// <summary>
        /// キャンセル要求があった時に発生します
        /// </summary>
        public event EventHandler CancelRequested
        {
            add
            {
                // Handlers are stored on the core, because that is the object receiving the WCF
                // calls.
                this.core.CancelRequested += value;
            }
            remove
            {
                this.core.CancelRequested -= value;
            }
        }

        #endregion イベント

        #region メソッド

        /// <summary>
        /// サービスを開始します
        /// </summary>
        public void Start()
        {
            this.host.Open();
        }

        /// <summary>
        /// リソースを解放します
        /// </summary>
        public void Dispose()
        {
            this.host.Close();
            // With host set to null, the instance cannot be started or closed again.
            this.host = null;
        }

        #endregion メソッド
    }
}
