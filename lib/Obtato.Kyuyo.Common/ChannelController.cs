/*
 * Base for client proxies: a derived class names a configured endpoint and calls through Channel.
 * Before Initialize opens a real channel, and after it fails, Channel is a do-nothing TNull, so
 * calls never meet a null reference and do nothing while disconnected.
 */
using System;
using System.ServiceModel;

namespace Obtato.Kyuyo.Common
{
    /// <summary>
    /// 構成ファイルのクライアントエンドポイントからチャネルを作る基底クラス。
    /// 接続できない間は Null オブジェクト (TNull) を使う。
    /// </summary>
    /// <typeparam name="T">サービスコントラクト</typeparam>
    /// <typeparam name="TNull">接続できないときに使う何もしない実装</typeparam>
    public abstract class ChannelController<T, TNull> where TNull : T, new()
    {
        protected abstract string ClientEndpointName { get; }

        protected T Channel { get; private set; }

        protected ChannelController()
        {
            Channel = new TNull();
        }

        /// <summary>
        /// チャネルを作って開く。失敗したら Null オブジェクトに切り替える
        /// </summary>
        public void Initialize()
        {
            try
            {
                var channel = new ChannelFactory<T>(ClientEndpointName).CreateChannel();
                ((IClientChannel)channel).Open();
                // Assigned only after Open returns, so a channel that failed to open is never
                // exposed through Channel.
                Channel = channel;
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ex.Message, ex);
                Channel = new TNull();
            }
        }
    }
}
