/*
 * Opens a WCF host around one service object in the constructor and closes it in Dispose. Startup
 * errors are only logged, so the derived host still constructs when the endpoint cannot be used.
 */
using System;
using System.ServiceModel;

namespace Obtato.Kyuyo.Common
{
    /// <summary>
    /// シングルトンのサービスインスタンスを WCF で公開するホストの基底クラス。
    /// エンドポイントは構成ファイルの &lt;service name="サービスの完全名"&gt; から読む。
    /// Dispose でホストを閉じる (MEF のコンテナ破棄時に呼ばれる)。
    /// </summary>
    /// <typeparam name="T">サービスコントラクト</typeparam>
    public abstract class HostController<T> : IDisposable
    {
        protected T _service;

        protected ServiceHost _serviceHost;

        protected HostController(T service)
        {
            _service = service;
            try
            {
                // The ServiceHost(object) overload needs the service marked
                // InstanceContextMode.Single; otherwise this throws and the error is only logged.
                _serviceHost = new ServiceHost(service);
                _serviceHost.Open();
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ex.Message, ex);
            }
        }

        public void Dispose()
        {
            // Null only when the ServiceHost constructor threw.
            if (_serviceHost == null)
            {
                return;
            }
            try
            {
                _serviceHost.Close();
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ex.Message, ex);
                // When Close throws, for example on a faulted host, Abort tears it down without a
                // graceful close.
                _serviceHost.Abort();
            }
        }
    }
}
