using System.Collections.Generic;
using Obtato.Drive.OLRenkei.Interface.Container;
using Obtato.Drive.OLRenkei.Interface.DTO;
using Obtato.Drive.OLRenkei.StandIn;
using Obtato.MessageCenter.Client;
using Obtato.MessageCenter.Client.OLRenkei.Model;
using Xunit;
using OLCommon = Obtato.MessageCenter.Client.OLRenkei.Common;

namespace YmMcClient.Tests
{
    // A shared data's lock as its holder and another user see it in the list (the service called
    // in-process: Mono's MTOM encoder can't carry the client's WCF calls).
    public class SharedDataLockTests
    {
        private readonly OLRenkeiServiceStandIn service = new OLRenkeiServiceStandIn();

        [Fact]
        public void HolderSeesItsOwnLockAndAnotherUserSeesWhoHoldsIt()
        {
            service.AddUser("ta", new UserInfo { UserId = "ua", ObtatoId = "oa", LastName = "見本", FirstName = "太郎" });
            service.AddUser("tb", new UserInfo { UserId = "ub", ObtatoId = "ob", LastName = "試験", FirstName = "花子" });
            // One shared data item with a one-byte current version under contract SC1, the id
            // every Request sends.
            service.Add(new SharedData { ServiceContractId = "SC1", FileName = "a.kdo", Current = new SharedData.Version { Bytes = new byte[1], StreamInfo = new List<StreamInfo>() } });

            // ta takes the lock first; the order matters, since the second begin, by tb, is the
            // one refused.
            Assert.True(OLCommon.Deserialize<ResponseStream>(service.GetAuditDataBegin(Request("ta")).Parameter).ResultInfo.Success);
            var refused = OLCommon.Deserialize<ResponseStream>(service.GetAuditDataBegin(Request("tb")).Parameter);
            var list = OLCommon.Deserialize<ResponseCollection<OLYDDataList>>(service.GetDataList(Request("tb")).Parameter);

            Assert.Equal(OLRenkeiServiceStandIn.Locked, refused.ResultInfo.ResultCode);
            var item = Assert.Single(Assert.Single(list.Collection).OLYDData);
            Assert.Equal("oa", item.ExclusiveUserObtatoId);
            Assert.Equal("見本", item.ExclusiveUserLastName);
            Assert.Equal(ObtatoDriveDataState.Audit, StateFor("ua", item));
            Assert.Equal(ObtatoDriveDataState.AuditByOther, StateFor("ub", item));
        }

        private static MessageContainer Request(string token)
        {
            return new MessageContainer { Parameter = OLCommon.Serialize(new RequestBase { AccessToken = token, ServiceContractId = "SC1" }) };
        }

        /// <summary>
        /// Copies the list item's lock fields into a model and builds the row with
        /// SharedDataStateTests.Row, so the state depends on whether userId is the holder: ua gets
        /// Audit, ub AuditByOther.
        /// </summary>
        private static ObtatoDriveDataState StateFor(string userId, OLYDData item)
        {
            var model = new ObtatoDriveDataModel { FileId = item.FileId, ProcessingState = item.ProcessingState, ExclusiveUserId = item.ExclusiveUserId, CommitDateTime = item.CommitDateTime };
            return SharedDataStateTests.Row(userId, model).DataState;
        }
    }
}
