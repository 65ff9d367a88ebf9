// Stand-in for the maker's common client library (CCProxy): merging of web API statuses.
namespace Obtato.CommonApp.CCProxy.Communication.Communicate
{
    public static class WebApiErrorUtil
    {
        /// <summary>
        /// 二つの状態を一つにします（先にある失敗を優先）。
        /// </summary>
        public static WAStatusCode MargeWAStatusCode(WAStatusCode first, WAStatusCode second)
        {
            return first != WAStatusCode.Success ? first : second;
        }
    }
}
