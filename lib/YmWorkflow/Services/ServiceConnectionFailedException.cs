/*
 * Wraps the underlying connection failure as InnerException under one fixed message, so the cause
 * stays available.
 */
using System;

namespace Obtato.YmWorkflow.Services
{
    /// <summary>
    /// サーバーに接続できなかったことを表す例外です。
    /// </summary>
    public class ServiceConnectionFailedException : Exception
    {
        public ServiceConnectionFailedException(Exception innerException)
            : base("サーバーに接続できませんでした。", innerException)
        {
        }
    }
}
