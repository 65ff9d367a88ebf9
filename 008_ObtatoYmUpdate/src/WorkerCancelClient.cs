/*
 * Sends a cancellation request to a separate worker process over a WCF named pipe. The constructor
 * builds a transport-secured NetNamedPipeBinding and opens a channel to a fixed address. Cancel
 * calls that channel. Dispose closes the factory, which also closes the channels it created, and
 * then sets the factory to null, so Cancel must come before Dispose.
 */
using System;
using System.Collections.Concurrent;
using System.Windows;
using System.Windows.Threading;
using System.ServiceModel;

using Obtato;
using Obtato.IxroTo;
using Obtato.YmUpdate;
using Obtato.YmUpdate.Controls;
using Obtato.YmUtil;
using Obtato.YmWorkflow.ProcessInterface;

namespace Obtato.YmUpdate
{
    /// <summary>ワーカー側に通信して、キャンセル要求を行うクライアント</summary>
    internal class WorkerCancelClient : IDisposable
    {
        System.ServiceModel.ChannelFactory<ICancelService> chFactory;
        ICancelService service;

        /// <summary>ワーカー側に通信して、キャンセル要求を行うクライアント</summary>
        public WorkerCancelClient()
        {
            var binding = new NetNamedPipeBinding(NetNamedPipeSecurityMode.Transport);
            var address = new EndpointAddress("net.pipe://Obtato.YmUpdateWorker/BackgroundDownload/Cancellation");

            chFactory = new ChannelFactory<ICancelService>(binding, address);
            // The channel is created once and reused by every Cancel call.
            service = chFactory.CreateChannel();
        }

        /// <summary>ワーカー側に通信して、キャンセル要求を行う</summary>
        public void Cancel()
        {
            service.Cancel();
        }

        /// <summary>ワーカー側に通信して、キャンセル要求を行うクライアントを作成したファクトリを解放する</summary>
        public void Dispose()
        {
            chFactory.Close();
            chFactory = null;
        }
    }
}
