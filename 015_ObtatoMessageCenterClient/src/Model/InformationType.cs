namespace Obtato.MessageCenter.Client.Model
{
    /// <summary>
    /// お知らせの種類
    /// </summary>
    public enum InformationType
    {
        Text,
        Url_Text,
        InformationFile,
    }
}
