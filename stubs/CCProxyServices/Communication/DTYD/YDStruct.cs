// Stand-in for the maker's drive client (CCProxy DTYD): the folder structure of the drive cache
// (YDStruct.xml): one entry per business group, with its folders.
namespace Obtato.CommonApp.CCProxy.Communication.DTYD
{
    using System.Collections.Generic;

    public class YDStruct : YDFile<YDStruct.StructData>
    {
        public YDStruct()
            : base("YDStruct.xml")
        {
        }

        public List<RootInfo> Entries
        {
            get { return this.Data.Entries; }
        }

        public class StructData
        {
            public List<RootInfo> Entries { get; set; } = new List<RootInfo>();
        }

        public class RootInfo
        {
            public string Name { get; set; }

            public List<FolderInfo> Folders { get; set; } = new List<FolderInfo>();
        }

        public class FolderInfo
        {
            public long ID { get; set; }

            public string Name { get; set; }
        }
    }
}
