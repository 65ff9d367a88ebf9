/*
 * Event data carrying one URL string, stored as given with no checks.
 */
namespace Obtato.MessageCenter.Client.Model
{
    using System;

    public class UrlEventArgs : EventArgs
    {
        public UrlEventArgs(string url)
        {
            this.Url = url;
        }

        public string Url { get; private set; }
    }
}
