namespace Obtato.MessageCenter.Client.Model
{
    /// <summary>
    /// ログイン情報コレクションModel
    /// </summary>
    public class LoginInformationModel : ObtatoInformationModel
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public LoginInformationModel()
        {
        }
    }
}
