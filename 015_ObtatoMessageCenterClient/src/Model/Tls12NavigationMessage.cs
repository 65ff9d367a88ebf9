/*
 * Important message that prompts a move to TLS 1.2; its constructor takes the text and the link
 * from resources.
 */
using Obtato.CommonApp.CCProxy.Communication.Communicate;
using Obtato.MessageCenter.Client.Files;
using Obtato.MessageCenter.Client.Log;
using Obtato.MessageCenter.Client.Properties;

namespace Obtato.MessageCenter.Client.Model
{
    /// <summary>
    /// TLS1.2への案内メッセージ
    /// </summary>
    public class Tls12NavigationMessage : ImportantlyMessage
    {
        /// <summary>
        /// コンストラクター
        /// </summary>
        public Tls12NavigationMessage()
        {
            this.Message = Resources.G201_TLS12NavigationMessage;
            this.CompleteUrl = Resources.URL0024;
        }
    }
}
