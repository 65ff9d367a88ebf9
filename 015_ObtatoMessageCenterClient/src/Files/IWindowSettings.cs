namespace Obtato.MessageCenter.Client.Files
{
    public interface IWindowSettings
    {
    }
}
