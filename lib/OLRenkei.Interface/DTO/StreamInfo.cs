/*
 * Size and name of one file joined into a streamed message, sent as a list in RequestStream and
 * ResponseStream.
 */
namespace Obtato.Drive.OLRenkei.Interface.DTO
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>
    /// ストリームに連結したファイルの情報
    /// </summary>
    [DataContract]
    public class StreamInfo
    {
        [DataMember]
        public long FileSize { get; set; }

        [DataMember]
        public string FileName { get; set; }

        public StreamInfo()
        {
        }

        /// <summary>
        /// Sets both fields in one step; FileSize is a long, so sizes above 2,147,483,647 bytes
        /// fit.
        /// </summary>
        public StreamInfo(long fileSize, string fileName)
        {
            this.FileSize = fileSize;
            this.FileName = fileName;
        }
    }
}
