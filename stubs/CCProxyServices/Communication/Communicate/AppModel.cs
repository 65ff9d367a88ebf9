// Stand-in for the maker's common client library (CCProxy): the login state of the maker's ID service.
// Nobody is logged in until Login is handed a login (by another process over WM_COPYDATA, or by a
// test); the login is kept for this process only.
namespace Obtato.CommonApp.CCProxy.Communication.Communicate
{
    using Obtato.CommonApp.CCProxy.Communication.DataDef;

    public class AppModel
    {
        private static readonly AppModel singleton = new AppModel();

        public static AppModel Singleton
        {
            get { return singleton; }
        }

        public LoginInfo LoginInfo { get; private set; }

        public bool IsLoggedIn
        {
            get { return this.LoginInfo != null && this.LoginInfo.TokenInfo != null && !string.IsNullOrEmpty(this.LoginInfo.TokenInfo.AccessToken); }
        }

        /// <summary>
        /// ドライブにログインしているかどうか（ドライブはログインと同じアクセストークンを使う）
        /// </summary>
        public bool IsYDLogin
        {
            get { return this.IsLoggedIn; }
        }

        /// <summary>
        /// ログイン情報を受け取ります。アクセストークンがない場合は false。
        /// </summary>
        public bool Login(LoginInfo info)
        {
            if (info == null || info.TokenInfo == null || string.IsNullOrEmpty(info.TokenInfo.AccessToken))
            {
                return false;
            }

            this.LoginInfo = info;
            return true;
        }

        public void Logout()
        {
            this.LoginInfo = null;
        }
    }
}
