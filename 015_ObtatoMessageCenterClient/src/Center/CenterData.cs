namespace Obtato.MessageCenter.Client.Center
{
    public class CenterData
    {
    }
}
