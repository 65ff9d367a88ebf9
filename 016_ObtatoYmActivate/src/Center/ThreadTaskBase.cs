/*
 * Runs one task per instance on its own thread and tracks its state. StartThread launches
 * ThreadEntry, which calls PreThreadProc, ThreadProc and PostThreadProc in that order, and
 * ThreadProc runs the derived ProcCore. The status field is read and written under lock(this),
 * while cancellation is a plain flag that ProcCore has to check itself. Callers poll
 * GetThreadStatus, and Dispose cancels the task and waits for the thread before dropping it.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using Obtato.IxroTo.Log;
using Obtato.YmUtil;

namespace Obtato.YmActivate.Center
{
    /// <summary>
    /// スレッドタスク基底クラス
    /// </summary>
    public abstract class ThreadTaskBase : IDisposable
    {
        /// <summary>
        /// キャンセルフラグ
        /// </summary>
        protected bool m_Cancel;
        /// <summary>
        /// スレッド
        /// </summary>
        protected Thread m_Thread;
        /// <summary>
        /// スレッド状態
        /// </summary>
        protected ThreadStatus m_threadStat;

        /// <summary>
        /// Exceptions escaping ProcCore are caught by ThreadProc and recorded as THREAD_ERROR.
        /// </summary>
        protected abstract void ProcCore();

        protected ThreadTaskBase()
        {
            InitThread();
        }

        #region IDisposable メンバ

        /// <summary>
        /// 処分可能な実装
        /// </summary>
        public virtual void DisposeImpl()
        {
        }

        /// <summary>
        /// 全てのリソースを処分する。
        /// </summary>
        public void Dispose()
        {
            // DisposeImpl runs while the worker may still be alive, before TermThread stops it.
            DisposeImpl();
            TermThread();
            GC.SuppressFinalize(this);
        }
        #endregion


        /// <summary>
        /// スレッドを終了する。
        /// </summary>
        protected void TermThread()
        {
            if (m_Thread != null)
            {
                if (m_Thread.ThreadState != ThreadState.Stopped)
                {
                    //処理中なら20秒待ってみる
                    SetCancel(true);
                    // Waits up to 20,000 ms for a cooperative finish before aborting.
                    if (!m_Thread.Join(20000))
                    {
                        //ダメなら強制終了
                        m_Thread.Abort();
                    }
                }

                m_Thread = null;
            }
        }

        /// <summary>
        /// スレッドステータスを設定する。
        /// </summary>
        /// <param name="nStatus">スレッドステータス</param>
        protected void SetThreadStatus(ThreadStatus nStatus)
        {
            lock (this)
            {
                m_threadStat = nStatus;
            }
        }

        /// <summary>
        /// スレッドの実体。
        /// </summary>
        /// <param name="param">起動時に渡されたオブジェクト</param>
        protected void ThreadEntry(object param)
        {
            // StartThread passes this instance, so task is the same object.
            ThreadTaskBase task = param as ThreadTaskBase;
            if (task != null)
            {
                task.PreThreadProc();
                task.ThreadProc();
                task.PostThreadProc();
            }
        }

        /// <summary>
        /// スレッドの初期化処理
        /// </summary>
        protected void InitThread()
        {
            m_threadStat = ThreadStatus.THREAD_UNTOUCHED;
            m_Thread = null;
        }

        /// <summary>
        /// スレッドの開始
        /// </summary>
        /// <returns>成功:true、失敗:false</returns>
        protected bool StartThread()
        {
            // Clears any cancel request left from an earlier run before deciding whether to start.
            SetCancel(false);

            // Refuses to start only while the status is THREAD_EXECUTEING; the check can sleep
            // 1000 ms if a thread object still exists and has not stopped.
            bool bRtn = !(ThreadStatus.THREAD_EXECUTEING == GetThreadStatus(1000));

            if (bRtn)
            {
                m_Thread = new Thread(new ParameterizedThreadStart(ThreadEntry));
                // The status keeps its previous value until PreThreadProc runs on the new thread,
                // so an immediate poll can still see the old result.
                m_Thread.Start(this);
            }

            return bRtn;
        }

        /// <summary>
        /// スレッド状態を取得する。
        /// </summary>
        /// <param name="Milliseconds">Sleepタイム</param>
        /// <returns>スレッド状態</returns>
        protected ThreadStatus GetThreadStatus(int Milliseconds)
        {
            if (m_Thread != null)
            {
                // A finished thread is dropped here so later calls skip the sleep.
                if (m_Thread.ThreadState == ThreadState.Stopped)
                {
                    m_Thread = null;
                }
                else
                {
                    // Sleeps only while the thread is alive, which gives polling loops their pace.
                    Thread.Sleep(Milliseconds);
                    if (m_Thread.ThreadState == ThreadState.Stopped)
                    {
                        m_Thread = null;
                    }
                }
            }

            ThreadStatus nRtn;
            lock (this)
            {
                nRtn = m_threadStat;
            }
            return nRtn;
        }

        /// <summary>
        /// 中止フラグを設定する。
        /// </summary>
        /// <param name="flag">true:中止 false:取消</param>
        protected void SetCancel(bool flag)
        {
            m_Cancel = flag;
        }

        /// <summary>
        /// 中止フラグを取得する。
        /// </summary>
        /// <returns>true:中止 false:取消</returns>
        protected bool IsCancel()
        {
            return m_Cancel;
        }

        /// <summary>
        /// タスク実行前処理
        /// </summary>
        /// <returns>成功時はtrueを返す</returns>
        protected virtual bool PreThreadProc()
        {
            SetThreadStatus(ThreadStatus.THREAD_EXECUTEING);
            return true;
        }

        /// <summary>
        /// スレッドでタスクを実行する。
        /// </summary>
        /// <remarks>実行する処理は派生クラスで実装する。</remarks>
        protected virtual void ThreadProc()
        {
            try
            {
                ProcCore();
            }
            catch
            {
                // Catching here keeps an exception from ending the process and makes the run
                // report THREAD_ERROR.
                SetThreadStatus(ThreadStatus.THREAD_ERROR);
            }
        }

        /// <summary>
        /// タスク実行後処理
        /// </summary>
        /// <returns>成功時はtrueを返す</returns>
        protected virtual bool PostThreadProc()
        {
            lock (this)
            {
                // Any other status, including THREAD_CANCEL set by a derived class, is replaced by
                // THREAD_SUCCESS.
                if (m_threadStat != ThreadStatus.THREAD_ERROR)
                {
                    m_threadStat = ThreadStatus.THREAD_SUCCESS;
                }
            }
            return true;
        }
    }
}
