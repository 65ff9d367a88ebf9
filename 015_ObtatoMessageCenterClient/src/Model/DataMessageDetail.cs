namespace Obtato.MessageCenter.Client.Model
{
    public class DataMessageDetail
    {
    }
}
