/*
 * Carries the cache that CenterData.Cache was just set to, for handlers of CacheChanged.
 */
namespace Obtato.MessageCenter.Client.Center
{
    using System;
    using Obtato.MessageCenter.Client.Files;

    internal class CacheChangedEventArgs : EventArgs
    {
        public CacheChangedEventArgs(InfoFaqCacheFile newCache)
        {
            this.NewCache = newCache;
        }

        public InfoFaqCacheFile NewCache { get; private set; }
    }
}
