namespace Obtato.MessageCenter.Client.View
{
    public class AppExecErrorDialog
    {
    }
}
