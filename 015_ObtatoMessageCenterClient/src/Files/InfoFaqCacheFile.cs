namespace Obtato.MessageCenter.Client.Files
{
    public class InfoFaqCacheFile
    {
    }
}
