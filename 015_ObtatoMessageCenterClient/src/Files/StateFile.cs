namespace Obtato.MessageCenter.Client.Files
{
    public class StateFile : IWindowSettings
    {
    }
}
