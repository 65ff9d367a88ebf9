// Stand-in for the maker's common client library (CCProxy): the result of a collector upload.
namespace Obtato.CommonApp.CCProxy.Communication.Communicate
{
    public class CollectorResult
    {
        public WAStatusCode Status { get; set; }
    }
}
