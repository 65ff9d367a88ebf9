using System;

namespace Obtato.MessageCenter.Plugin
{
    /// <summary>
    /// 購読者を定義する
    /// </summary>
    public interface IObserver<in T>
    {
        /// <summary>
        /// 正常に通知したときの定義
        /// </summary>
        void OnCompleted();
     
        /// <summary>
        /// 通知処理中にエラーが生じたときの定義
        /// </summary>

        void OnError( Exception error );

        /// <summary>
        /// 提供者提供情報を定義
        /// </summary>

        void OnNext( T value );
    }
}
