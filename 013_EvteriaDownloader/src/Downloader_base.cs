/*
 * Declares the shared download vocabulary: the DownloaderStatus values, the status, progress,
 * action and user-prompt callback signatures, task identifiers, a three-part version number, and
 * the IDownloader contract for abort and progress events.
 */
using static Evteria.Downloader.Downloaders.Global;
using System.Runtime.CompilerServices;
using Xceed.Compression.Formats;
using Evteria.ComDriver;
using System.Net.Sockets;

namespace Evteria.Downloader
{
    public enum DownloaderStatus
    {
        NotReady = 0,
        Ready = 1,
        OnProgress = 2,
        Done = 3,
        DownloadError = 4,
        Aborted = 5
    }
}

namespace Evteria.Downloader.Downloaders
{
    public delegate void StatusDelegate(object sender, DownloaderStatus status);
    public delegate void ProgressDelegate(object sender, float percentage);
    public delegate void ActionDelegate(object sender, string action);
    /// <summary>
    /// The explicit values are not in declaration order; by number the order is FPGA 0, Boot 1, OS
    /// 2, Misc 3, Application 4.
    /// </summary>
    public enum TaskID
    {
        Undefined = -1,
        OS = 2,
        Application = 4,
        SyncRTC = 5,
        Conn = 6,
        FPGA = 0,
        Boot = 1,
        Misc = 3
    }
    public delegate void UserPromptRequiredDelegate(object sender, string textToShow, out bool result);
    /// <summary>
    /// ConfigUDT fills these int fields from 16-bit values in the header.
    /// </summary>
    public struct tyVersion
    {
        public int Major;
        public int Minor;
        public int BuildNum;
    }

    interface IDownloader
    {
        void Abort();
        event ActionDelegate OnCurrentActionChanged;
        event ProgressDelegate OnCurrentProgressChanged;
        bool AbortMission { get; set; }
    }


}

namespace Evteria.Downloader.Ipc
{
}
