/*
 * Holds one download task's identifier, checksum, version and download flag, where a selection
 * switch decides how the flag may change. Only changes made while selection is allowed notify
 * subscribers.
 */
using System;

using Evteria.Downloader.Downloaders;

namespace Evteria.Downloader
{
    public class Task
    {
        bool allowTaskSelection;
        bool download;

        public event EventHandler OnEnableDownloadChanged;

        public TaskID TaskID { get; internal set; }
        internal int Crc { get; set; }
        public tyVersion Version { get; internal set; }

        internal bool AllowTaskSelection
        {
            get { return allowTaskSelection; }
            set
            {
                allowTaskSelection = value;
            }
        }

        public bool EnableDownload
        {
            get
            {
                return download;
            }
            set
            {
                // When selection is allowed, any value is stored and the event fires with null
                // arguments. Otherwise, false throws and true is stored without firing the event.
                if (allowTaskSelection)
                {
                    download = value;
                    if (OnEnableDownloadChanged != null)
                        OnEnableDownloadChanged(this, null);
                }
                else if (value == false)
                    throw new ApplicationException("Task Selection is Disabled");
                else
                    download = value;
            }
        }

        public Task()
        {
            // Must come before EnableDownload so that setter takes the allowed path. No handler
            // can be attached yet, so nothing is raised.
            AllowTaskSelection = true;
            EnableDownload = true;
            Crc = 0;
            // All parts are -1.
            Version = new tyVersion { BuildNum = -1, Major = -1, Minor = -1 };
        }
    }
}
