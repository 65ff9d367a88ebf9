/*
 * Sends read marks for data file threads to the drive API on a background thread, making one
 * request per queued KidokuSendInfo. Start adds a mark to a shared queue under lockObj and starts
 * a worker when none is running. The worker takes marks one at a time under the same lock, and
 * stops when the queue is empty or a send does not return 200. Failures are only logged, and marks
 * still in the queue wait for the next Start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using Obtato.Drive.OLRenkei.Interface.DTO;
using Obtato.MessageCenter.Client.OLRenkei;
using Obtato.MessageCenter.Client.Log;

namespace Obtato.MessageCenter.Client.Model
{
    /// <summary>
    /// 既読情報送信（1回のみ処理可）
    /// </summary>
    internal sealed class KidokuSendInfo
    {
        /// <summary>
        /// Plain carrier of one request's values; the sender reads them but never changes them.
        /// </summary>
        public string token;
        public string serviceType;
        public string serviceKey;
        public DateTime lastCommentDateTime;
    }

    /// <summary>
    /// 既読情報送信クラス
    /// </summary>
    internal sealed class DataMessageReadSender
    {
        /// <summary>
        /// スレッド用オブジェクト
        /// </summary>
        private static readonly object lockObj = new object();

        /// <summary>
        /// インスタンスを保持するクラス変数
        /// </summary>
        private static DataMessageReadSender instance;

        /// <summary>
        /// スレッド
        /// </summary>
        private Thread thread;

        /// <summary>
        /// 送信キュー
        /// </summary>
        private Queue<KidokuSendInfo> queue;

        /// <summary>
        /// インスタンスを返す（唯一のアクセサ）
        /// </summary>
        public static DataMessageReadSender Singleton
        {
            get
            {
                // lockObj guards both this creation and the queue, so instance creation, enqueuing
                // and dequeuing all share one lock.
                lock (lockObj)
                {
                    if (instance == null)
                    {
                        instance = new DataMessageReadSender();
                    }
                    return instance;
                }
            }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        private DataMessageReadSender()
        {
            this.queue = new Queue<KidokuSendInfo>();
        }

        /// <summary>
        /// 送信
        /// </summary>
        /// <param name="info"></param>
        public void Start(KidokuSendInfo info)
        {
            lock (lockObj)
            {
                this.queue.Enqueue(info);

                //既読情報送信の1つ前の処理が完了後の場合は送信処理を開始
                if (thread == null || !thread.IsAlive)
                {
                    // A worker is started only when none exists or the last one has ended; otherwise
                    // the running worker picks up the new mark in its loop.
                    thread = new Thread(() => this.Task());
                    thread.Start();
                }
            }
        }

        /// <summary>
        /// 送信スレッド処理
        /// </summary>
        private void Task()
        {
            try
            {
                KidokuSendInfo info;
                ResponseInfo res;
                do
                {
                    //初回を含めて送信キュー分ループ
                    lock (lockObj)
                    {
                        // An empty queue ends the worker normally, which is its usual exit.
                        if (this.queue.Count <= 0) { thread = null; return; }
                        info = this.queue.Dequeue();
                    }
                    // The network call runs outside the lock, so Start can enqueue while a request
                    // is in flight.
                    res = ObtatoDriveApi.SendKidoku(info.token, info.serviceType, info.serviceKey, info.lastCommentDateTime);

                } while (res.HeaderInfo.StatusCode == ObtatoDataMessageModel.ObtatoDriveApi_StatusCode_OK);

                // Reached only when a send returns a status other than 200; that mark is already
                // dequeued and is not retried, and the exception only carries the details to the
                // log below.
                throw new Exception(string.Format("ObtatoDriveApi.SendKidoku {0}", ObtatoDataMessageModel.GetObtatoDriveApiErrorString(res.HeaderInfo)));
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(new MaintenanceCode(1000, 140), "メッセージ既読送信エラー", ex);
                //メッセージ送信はエラーでも既読情報更新なので、エラー通知しない。
            }
        }
    }
}
