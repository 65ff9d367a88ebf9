using System;

namespace Obtato.MessageCenter.Client.Center
{
    /// <summary>
    /// <see cref="CenterProvider.IsBusyChanged"/>イベントの引数。
    /// </summary>
    internal class IsBusyChangedEventArgs : EventArgs
    {
        /// <summary>
        /// インスタンスを生成する
        /// </summary>
        /// <param name="isBusy">busy状態かどうか</param>
        public IsBusyChangedEventArgs(bool isBusy)
        {
            this.IsBusy = isBusy;
        }

        /// <summary>
        /// busy状態かどうかを取得する
        /// </summary>
        public bool IsBusy { get; private set; }
    }
}
