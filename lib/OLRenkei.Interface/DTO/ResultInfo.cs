/*
 * Outcome of a call, used by both ResponseBase and HeaderInfo: a success flag plus an int code,
 * the type of the RESULT_CODE constants, and a message.
 */
namespace Obtato.Drive.OLRenkei.Interface.DTO
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>
    /// 処理結果
    /// </summary>
    [DataContract]
    public class ResultInfo
    {
        [DataMember]
        public bool Success { get; set; }

        [DataMember]
        public int ResultCode { get; set; }

        [DataMember]
        public string ResultMessage { get; set; }
    }
}
