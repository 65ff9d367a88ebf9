/*
 * Bundles a login flag and an access token in one object usable as IAccessToken or ILogin.
 */
namespace Obtato.MessageCenter.Plugin
{
    public class PapCommonInfo : IAccessToken, ILogin
    {
        /// <summary>
        /// Stores both arguments as given, without checking them, and both stay settable
        /// afterwards.
        /// </summary>
        public PapCommonInfo( bool login, string accesstoken )
        {
            Login = login;
            AccessToken = accesstoken;
        }

        public bool Login { get; set; }

        public string AccessToken { get; set; }
    }
}
