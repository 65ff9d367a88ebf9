namespace Obtato.MessageCenter.Plugin
{
    /// <summary>
    /// AccessToken情報
    /// </summary>
    public interface IAccessToken
    {
        /// <summary>
        /// AccessToken
        /// </summary>

        string AccessToken { get; set; }
    }
}
