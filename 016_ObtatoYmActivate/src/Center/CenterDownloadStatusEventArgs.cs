/*
 * Carries a center download status to event subscribers. The status is set once in the constructor
 * and is read-only outside the class.
 */
using System;

namespace Obtato.YmActivate.Center
{
    /// <summary>
    /// センターダウンロードの状態変化を通知するイベント引数です。
    /// </summary>
    public class CenterDownloadStatusEventArgs : EventArgs
    {
        public CenterDownloadStatusEventArgs(CenterDownloadStatus status)
        {
            Status = status;
        }

        /// <summary>センターダウンロードの状態</summary>
        public CenterDownloadStatus Status { get; private set; }
    }
}
