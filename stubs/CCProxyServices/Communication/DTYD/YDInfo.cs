// Stand-in for the maker's drive client (CCProxy DTYD): the record of files opened from and
// created in the drive cache (YDInfo.xml).
namespace Obtato.CommonApp.CCProxy.Communication.DTYD
{
    using System.Collections.Generic;

    public class YDInfo : YDFile<YDInfo.InfoData>
    {
        public YDInfo()
            : base("YDInfo.xml")
        {
        }

        public List<OpenFileInfo> OpenFiles
        {
            get { return this.Data.OpenFiles; }
        }

        public List<CreateFileInfo> CreateFiles
        {
            get { return this.Data.CreateFiles; }
        }

        public class InfoData
        {
            public List<OpenFileInfo> OpenFiles { get; set; } = new List<OpenFileInfo>();

            public List<CreateFileInfo> CreateFiles { get; set; } = new List<CreateFileInfo>();
        }

        public class OpenFileInfo
        {
            public long RecordID { get; set; }

            public long OpenedFileID { get; set; }

            public string OpenedFileName { get; set; }

            public string OpenedFilePath { get; set; }

            public long CacheFolderID { get; set; }

            public string CacheFolder { get; set; }

            public string UserInfo { get; set; }

            public string ProcessName { get; set; }

            public bool ImmediateUpload { get; set; }

            public int OpenApp { get; set; }

            /// <summary>
            /// ログイン中のユーザーが開いたファイルかどうか
            /// </summary>
            public bool IsLoginUserFile()
            {
                var login = Communicate.AppModel.Singleton.LoginInfo;
                return login != null && login.UserId == this.UserInfo;
            }
        }

        public class CreateFileInfo
        {
            public long OpenFileRecordID { get; set; }

            public string CreatedFileName { get; set; }

            public long CacheFolderID { get; set; }

            public string CacheFolder { get; set; }

            public string UserInfo { get; set; }
        }
    }
}
