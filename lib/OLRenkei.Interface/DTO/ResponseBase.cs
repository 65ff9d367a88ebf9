/*
 * Reply base: ResultInfo reports the outcome and OLYDData one shared file's state; subclasses add
 * either a list or stream details.
 */
namespace Obtato.Drive.OLRenkei.Interface.DTO
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>
    /// 応答
    /// </summary>
    [DataContract]
    public class ResponseBase
    {
        [DataMember]
        public ResultInfo ResultInfo { get; set; }

        [DataMember]
        public OLYDData OLYDData { get; set; }
    }
}
