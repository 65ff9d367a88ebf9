// Stand-in for the maker's common client library (CCProxy): the reply of the portal messages query.
namespace Obtato.CommonApp.CCProxy.Communication.Communicate
{
    public class GetUinfoMyPortalResult
    {
        public WAStatusCode Status { get; set; }

        public MyPortalMessageList Dto { get; set; }
    }
}
