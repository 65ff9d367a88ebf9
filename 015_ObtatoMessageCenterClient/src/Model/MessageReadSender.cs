/*
 * Queues message ids and personal message ids whose read state must reach the server, and flushes
 * them from one background thread. Callers get the shared instance through Singleton, call Start
 * to launch the worker, and add ids at any time with Send or PersonalSend. Every ten seconds the
 * worker drains both queues and posts them together in one MessageReadBiz call, putting them back
 * if the call fails. Stop ends the loop after one last flush and waits for the thread, and
 * ForceSend stops, empties the queues and starts again.
 */
using System.Collections.Generic;
using System.Threading;
using Obtato.CommonApp.CCProxy.Communication.Communicate;
using Obtato.MessageCenter.Client.Log;

namespace Obtato.MessageCenter.Client.Model
{
    /// <summary>
    /// メッセージ既読送信クラス
    /// </summary>
    public sealed class MessageReadSender
    {
        /// <summary>
        /// スレッド用オブジェクト
        /// </summary>
        private static readonly object lockObj = new object();

        /// <summary>
        /// インスタンスを保持するクラス変数
        /// </summary>
        private static MessageReadSender instance;

        /// <summary>
        /// スレッド
        /// </summary>
        private Thread thread;

        /// <summary>
        /// 送信キュー
        /// </summary>
        private readonly Queue<int> queue;

        /// <summary>
        /// 送信キュー（パーソナルメッセージ）
        /// </summary>
        private readonly Queue<string> personalqueue;

        /// <summary>
        /// 送信間隔
        /// </summary>
        private const int SendInterval = 10000;

        /// <summary>
        /// 待機間隔
        /// </summary>
        private const int WaitInterval = 500;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        private MessageReadSender()
        {
            // Both queues start empty and last for the whole process, since the only instance
            // comes from Singleton; Stop and Start never replace them.
            this.queue = new Queue<int>();
            this.personalqueue = new Queue<string>();
        }
        /// <summary>
        /// インスタンスを返す（唯一のアクセサ）
        /// </summary>
        public static MessageReadSender Singleton
        {
            get
            {
                // The lock makes the null check and the creation one step, so two first callers on
                // different threads still share one instance.
                lock (MessageReadSender.lockObj)
                {
                    if (MessageReadSender.instance == null)
                    {
                        MessageReadSender.instance = new MessageReadSender();
                    }
                    return MessageReadSender.instance;
                }
            }
        }

        /// <summary>
        /// 送信スレッド開始
        /// </summary>
        private void StartSendTask()
        {
            // A second Start while a worker exists is ignored; the field is cleared only by Stop,
            // after the thread has finished.
            if (this.thread != null)
            {
                return;
            }

            // The flag must be reset before the new thread starts, otherwise a worker started
            // after Stop would see the old true value and exit at once.
            this.IsAbort = false;
            this.thread = new Thread(() => this.Task());
            this.thread.Start();
        }

        /// <summary>
        /// 送信開始
        /// </summary>
        public void Start()
        {
        this.StartSendTask();
        }
        
        /// <summary>
        /// 送信停止
        /// </summary>
        public void Stop()
        {
            if (this.thread == null)
            {
                return;
            }
            
            // Returning here leaves the field set, so only a live worker is flagged, joined and
            // cleared.
            if (!this.thread.IsAlive)
            {
                return;
            }

            this.IsAbort = true;
            
            // Join blocks the caller until the worker sees the flag after its current 500 ms sleep
            // and finishes the final flush, so everything queued before Stop has been tried once
            // when this returns.
            this.thread.Join();

            this.thread = null;            
        }

        /// <summary>
        /// 送信スレッド中断フラグ
        /// </summary>
        private bool IsAbort { get; set; }

        /// <summary>
        /// バックグラウンド送信スレッド処理
        /// </summary>
        private void Task()
        {
            // millisec counts the time slept; with a 500 ms step and a 10000 ms interval the
            // queues are sent on every 20th pass, while the flag is still checked every 500 ms so
            // Stop is not held up for the full interval.
            var millisec = 0;
            while (!this.IsAbort)
            {
                Thread.Sleep(WaitInterval);
                millisec += WaitInterval;
                if (millisec >= SendInterval)
                {
                    millisec = 0;
                    // Errors are swallowed so that one failed send does not end the worker;
                    // SendQueue has already re-queued the ids it could not post.
                    try
                    {
                        this.SendQueue();
                    }
                    catch
                    {
                    }
                }
            }
            //終了前にため込んでいるキューを送信する
            try
            {
                // This flush runs once after the abort flag is seen, so ids queued between the
                // last periodic send and Stop are still sent.
                this.SendQueue();
            }
            catch
            {
            }
        }

        /// <summary>
        /// 送信キューに追加
        /// </summary>
        public void Send(int id)
        {
            // Ids given while logged out are dropped rather than queued, and this check also
            // applies when SendQueue re-queues ids after a failure.
            if (!AppModel.Singleton.IsLoggedIn)
            {
                return;
            }
            //送信キューに追加
            lock (this.queue)
            {
                this.queue.Enqueue(id);
            }
        }

        /// <summary>
        /// 送信キューに追加
        /// </summary>
        public void Send(int[] ids)
        {
            // Each id goes through the single-id overload, so the login check is made per id and
            // an empty array adds nothing.
            foreach (int x in ids)
            {
                this.Send(x);
            }
        }

        /// <summary>
        /// 送信キューに追加（パーソナルメッセージ）
        /// </summary>
        public void PersonalSend(string id)
        {
            // Same login rule as Send, applied to the personal queue.
            if (!AppModel.Singleton.IsLoggedIn)
            {
                return;
            }
            //送信キューに追加
            lock (this.personalqueue)
            {
                this.personalqueue.Enqueue(id);
            }
        }

        /// <summary>
        /// 送信キューに追加（パーソナルメッセージ）
        /// </summary>
        public void PersonalSend(string[] ids)
        {
            foreach (string x in ids)
            {
                this.PersonalSend(x);
            }
        }

        /// <summary>
        /// キューに溜めているメッセージ既読情報をサーバに送信する
        /// </summary>
        private void SendQueue()
        {
            // When offline the queues are left as they are and the ids wait for the next interval.
            if (!OnlineStatusWatcher.Instance.IsOnline) return;

            List<int> ids = new List<int>();
            List<string> personalids = new List<string>();
            lock (this.queue)
            {
                while (this.queue.Count > 0)
                {
                    ids.Add(this.queue.Dequeue());
                }
            }
            lock (this.personalqueue)
            {
                while (this.personalqueue.Count > 0)
                {
                    personalids.Add(this.personalqueue.Dequeue());
                }
            }
            // An interval with nothing queued makes no server call.
            if (ids.Count == 0 && personalids.Count == 0) return;
            
            try
            {
                var biz = new MessageReadBiz();
                // Both lists go in one call, so one failure puts every drained id back; for
                // example ids 3 and 5 with personal id "a" are all re-queued and tried again ten
                // seconds later.
                biz.Execute(ids.ToArray(), personalids.ToArray());
            }
            catch (System.Exception)
            {
                //送信に失敗したらキューに入れなおしてリトライする
                try
                {
                    this.Send(ids.ToArray());
                    this.PersonalSend(personalids.ToArray());
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// 強制送信
        /// </summary>
        public void ForceSend()
        {
            // Stop flushes and joins the worker before the queues are cleared, so only ids still
            // waiting after that last attempt, such as those put back after a failed send, are
            // discarded before a new worker starts.
            this.Stop();
            this.queue.Clear();
            this.personalqueue.Clear();
            this.Start();
        }
    }
}
