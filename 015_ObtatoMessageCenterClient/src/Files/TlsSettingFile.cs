namespace Obtato.MessageCenter.Client.Files
{
    public static class TlsSettingFile
    {
    }
}
