using System;

namespace Obtato.MessageCenter.Plugin
{
    /// <summary>
    /// 提供者を定義する
    /// </summary>
    public interface IObservable<out T>
    {
        /// <summary>
        /// サブスクライブ
        /// </summary>

        IDisposable Subscribe( IObserver<T> observer );
    }
}
