// Stand-in for the maker's shared-data (OL renkei) service: one shared data item as the service
// keeps it, with its lock, its temporary saves and its reflected versions.
namespace Obtato.Drive.OLRenkei.StandIn
{
    using System;
    using System.Collections.Generic;

    public class SharedData
    {
        public string ServiceContractId { get; set; }

        public string BusinessGroupId { get; set; }

        public string BusinessGroupName { get; set; }

        public string FileName { get; set; }

        /// <summary>ファイル（ストリーム情報の順に連結）とストリーム情報</summary>
        public Version Current { get; set; }

        public string ExclusiveKey { get; set; }

        public Interface.DTO.UserInfo ExclusiveUser { get; set; }

        public DateTime? ExclusiveDateTime { get; set; }

        public int SettlementMonth { get; set; }

        public int SettlementDay { get; set; }

        public List<Version> TemporarySaves { get; } = new List<Version>();

        public List<Version> Reflected { get; } = new List<Version>();

        public class Version
        {
            public int SequenceNo { get; set; }

            public DateTime SaveDateTime { get; set; }

            public Interface.DTO.UserInfo User { get; set; }

            public byte[] Bytes { get; set; }

            public List<Interface.DTO.StreamInfo> StreamInfo { get; set; }
        }
    }
}
