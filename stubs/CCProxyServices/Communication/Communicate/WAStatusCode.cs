// Stand-in for the maker's common client library (CCProxy): status codes of its web API calls.
namespace Obtato.CommonApp.CCProxy.Communication.Communicate
{
    public enum WAStatusCode
    {
        Success = 0,
        Error = 1,
        WebError = 2,
        ResourceError = 3,
        NETWORKERROR = 4,
        NOT_LOGIN = 5,
        TIMEOUT = 6,
        SYSTEMERROR = 7,
    }
}
