/*
 * Exposes three public-page URLs read from HKLM on every property access through one shared
 * instance. A missing key, a missing value or a non-string value yields an empty string.
 */
namespace Obtato.CommonApp.CCProxy.Communication.Util
{
    /// <summary>
    /// 公開ページの URL（HKLM\SOFTWARE\Obtato\CommonApp\URL の値。ない場合は空文字）
    /// </summary>
    public class PublicURLManager : IPublicURLManager
    {
        private const string UrlKey = @"SOFTWARE\Obtato\CommonApp\URL";

        private static readonly PublicURLManager singleton = new PublicURLManager();

        private readonly IRegistryManager registry = new RegistryManager();

        public static PublicURLManager Singleton
        {
            get { return singleton; }
        }

        public string OpenFromYDriveURL
        {
            // Each read goes back to the registry, so a changed value is picked up without
            // restarting.
            get { return this.registry.GetFromHKLM(UrlKey, "OpenFromYDrive", string.Empty); }
        }

        public string RedirectPageShareDataDescriptionURL
        {
            get { return this.registry.GetFromHKLM(UrlKey, "ShareDataDescription", string.Empty); }
        }

        public string WhatsConfOpURL
        {
            get { return this.registry.GetFromHKLM(UrlKey, "WhatsConfOp", string.Empty); }
        }
    }
}
