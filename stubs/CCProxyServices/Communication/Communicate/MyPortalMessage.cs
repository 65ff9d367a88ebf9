// Stand-in for the maker's common client library (CCProxy): one portal message.
namespace Obtato.CommonApp.CCProxy.Communication.Communicate
{
    public class MyPortalMessage
    {
        public string Id { get; set; }

        public string Title { get; set; }

        public string Url { get; set; }

        public bool IsRead { get; set; }
    }
}
