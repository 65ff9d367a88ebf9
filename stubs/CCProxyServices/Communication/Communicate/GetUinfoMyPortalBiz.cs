// Stand-in for the maker's common client library (CCProxy): the query of the user's portal messages.
// It sends the user the client holds (ids and contracts; the access token goes in the header).
namespace Obtato.CommonApp.CCProxy.Communication.Communicate
{
    using System.Web.Script.Serialization;
    using Obtato.CommonApp.CCProxy.Communication.DataDef;

    public class GetUinfoMyPortalBiz
    {
        public GetUinfoMyPortalResult Execute()
        {
            string response;
            var serializer = new JavaScriptSerializer();
            var login = AppModel.Singleton.LoginInfo ?? new LoginInfo();
            var request = serializer.Serialize(new { login.UserId, login.ObtatoId, login.UserInfo });
            var result = new GetUinfoMyPortalResult { Status = WebApiClient.Post("uinfomyportal", request, out response) };
            if (result.Status == WAStatusCode.Success && !string.IsNullOrEmpty(response))
            {
                result.Dto = serializer.Deserialize<MyPortalMessageList>(response);
            }

            return result;
        }
    }
}
