namespace Obtato.MessageCenter.Client
{
    public class UrlManager
    {
    }
}
