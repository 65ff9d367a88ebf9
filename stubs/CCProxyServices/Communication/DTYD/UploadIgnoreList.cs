// Stand-in for the maker's drive client (CCProxy DTYD): the files the user chose not to upload.
namespace Obtato.CommonApp.CCProxy.Communication.DTYD
{
    using System.Collections.Generic;

    public class UploadIgnoreList
    {
        private static readonly UploadIgnoreList instance = new UploadIgnoreList();

        private readonly HashSet<long> fileIds = new HashSet<long>();

        public static UploadIgnoreList Instance
        {
            get { return instance; }
        }

        public bool ContainsFileId(long fileId)
        {
            lock (this.fileIds)
            {
                return this.fileIds.Contains(fileId);
            }
        }

        public void Clear()
        {
            lock (this.fileIds)
            {
                this.fileIds.Clear();
            }
        }
    }
}
