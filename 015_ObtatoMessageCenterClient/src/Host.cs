namespace Obtato.MessageCenter.Client
{
    public class Host
    {
    }
}
