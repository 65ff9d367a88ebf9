// Stand-in for the maker's common client library (CCProxy): the query of the user's portal messages.
namespace Obtato.CommonApp.CCProxy.Communication.Communicate
{
    using System.Web.Script.Serialization;

    public class GetUinfoMyPortalBiz
    {
        public GetUinfoMyPortalResult Execute()
        {
            string response;
            var result = new GetUinfoMyPortalResult { Status = WebApiClient.Post("uinfomyportal", "{}", out response) };
            if (result.Status == WAStatusCode.Success && !string.IsNullOrEmpty(response))
            {
                result.Dto = new JavaScriptSerializer().Deserialize<MyPortalMessageList>(response);
            }

            return result;
        }
    }
}
