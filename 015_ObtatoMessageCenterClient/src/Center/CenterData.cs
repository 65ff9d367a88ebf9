/*
 * Holds the information and FAQ cache and a busy flag. It raises CacheChanged on every Cache
 * assignment, and IsBusyChanged only when IsBusy actually changes. Handlers run on the thread that
 * sets the property.
 */
namespace Obtato.MessageCenter.Client.Center
{
    using System;
    using Obtato.MessageCenter.Client.Files;

    /// <summary>
    /// 情報配信サーバーから取得したお知らせ・FAQ と、取得中かどうか
    /// </summary>
    internal class CenterData
    {
        private InfoFaqCacheFile cache;

        private bool isBusy;

        public InfoFaqCacheFile Cache
        {
            get { return this.cache; }
            set
            {
                // There is no equality check, unlike IsBusy: assigning the same cache, or null,
                // still raises CacheChanged.
                this.cache = value;
                // The handler is read into a local, so one removed between the check and the call
                // is not invoked as null.
                var handler = this.CacheChanged;
                if (handler != null)
                {
                    handler(this, new CacheChangedEventArgs(value));
                }
            }
        }

        public bool IsBusy
        {
            get { return this.isBusy; }
            set
            {
                if (this.isBusy == value)
                {
                    return;
                }

                this.isBusy = value;
                var handler = this.IsBusyChanged;
                if (handler != null)
                {
                    handler(this, new IsBusyChangedEventArgs(value));
                }
            }
        }

        public event EventHandler<CacheChangedEventArgs> CacheChanged;

        public event EventHandler<IsBusyChangedEventArgs> IsBusyChanged;
    }
}
