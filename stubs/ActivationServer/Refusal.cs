// Stand-in for the maker's licence activation server: every request is refused.
using System;
using System.Threading;
using Obtato.IxroTo.BizLogic.Procedures;
using Obtato.IxroTo.Log;

namespace Obtato.ActivationServer
{
    /// <summary>
    /// ライセンス認証サーバーの代わりです。どの要求にも拒否を返します。
    /// </summary>
    internal static class Refusal
    {
        /// <summary>拒否を表す例外を作ります。</summary>
        public static LicenseException Create(int mainCode, string what)
        {
            return new LicenseException(new MaintenanceCode(mainCode, 1), what + "できませんでした。",
                "ライセンス認証サーバーが要求を受け付けませんでした。", true);
        }

        /// <summary>
        /// 結果の通知を非同期に行います(サーバーとの通信と同じく)。呼び出し元に同期コンテキストがあれば
        /// そのコンテキスト(UI スレッド)で、なければ別スレッドで通知します。
        /// </summary>
        public static void Post(Action notify)
        {
            SynchronizationContext context = SynchronizationContext.Current;
            if (context != null)
                context.Post(state => notify(), null);
            else
                ThreadPool.QueueUserWorkItem(state => notify());
        }
    }
}
