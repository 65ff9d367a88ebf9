// Stand-in for the maker's common client library (CCProxy): 

namespace Obtato.CommonApp.CCProxy.Communication.Communicate
{
    public class AppModel
    {
    }
}
