/*
 * Carries the new online state for an online-state change event.
 */
using System;

namespace Obtato.MessageCenter.Client
{
    /// <summary>
    /// オンライン状態変更イベントの引数
    /// </summary>
    class IsOnlineChangedEventArgs : EventArgs
    {
        /// <summary>
        /// クラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="isOnline">True/False</param>
        public IsOnlineChangedEventArgs(bool isOnline)
        {
            // The state is fixed when the object is built, because the setter is private and only
            // the constructor uses it.
            IsOnline = isOnline;
        }

        /// <summary>
        /// オンライン状態
        /// </summary>
        public bool IsOnline { get; private set; }
    }
}
