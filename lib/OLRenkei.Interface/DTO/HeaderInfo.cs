/*
 * Header of a comment reply: an int status code plus the same ResultInfo that ResponseBase uses,
 * so both reply kinds report their outcome the same way.
 */
namespace Obtato.Drive.OLRenkei.Interface.DTO
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>
    /// コメントの応答ヘッダー
    /// </summary>
    [DataContract]
    public class HeaderInfo
    {
        [DataMember]
        public int StatusCode { get; set; }

        [DataMember]
        public ResultInfo ResultInfo { get; set; }
    }
}
