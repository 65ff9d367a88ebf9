// Stand-in for the maker's common client library (CCProxy): the upload of operation-log JSON to the collector.
namespace Obtato.CommonApp.CCProxy.Communication.Communicate
{
    public class CollectorBiz
    {
        public CollectorResult Execute(string jsonData)
        {
            string response;
            return new CollectorResult { Status = WebApiClient.Post("collector", jsonData, out response) };
        }
    }
}
