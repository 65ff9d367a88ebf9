// Stand-in for the maker's common client library (CCProxy): the upload of operation-log JSON to the
// collector. A batch that is not delivered, for whatever reason, is reported as Error.
namespace Obtato.CommonApp.CCProxy.Communication.Communicate
{
    public class CollectorBiz
    {
        public CollectorResult Execute(string jsonData)
        {
            string response;
            var status = WebApiClient.Post("collector", jsonData, out response);
            return new CollectorResult { Status = status == WAStatusCode.Success ? WAStatusCode.Success : WAStatusCode.Error };
        }
    }
}
