// Stand-in for the maker's common client library (CCProxy): 

namespace Obtato.CommonApp.CCProxy.Communication.DTYD.Utility
{
    public static class YDUtils
    {
    }
}
