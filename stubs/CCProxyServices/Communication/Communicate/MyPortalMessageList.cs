// Stand-in for the maker's common client library (CCProxy): the portal messages in a reply ("ERROR" in Code on failure).
namespace Obtato.CommonApp.CCProxy.Communication.Communicate
{
    using System.Collections.Generic;

    public class MyPortalMessageList
    {
        public string Code { get; set; }

        public List<MyPortalMessage> Messages { get; set; }
    }
}
