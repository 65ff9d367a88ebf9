/*
 * Base for important messages shown on the portal page; it holds the text and a link that only
 * subclasses can set.
 */
using Obtato.CommonApp.CCProxy.Communication.Communicate;
using Obtato.MessageCenter.Client.Files;
using Obtato.MessageCenter.Client.Log;
using Obtato.MessageCenter.Client.Properties;

namespace Obtato.MessageCenter.Client.Model
{
    /// <summary>
    /// マイページ上に表示される重要なメッセージ
    /// </summary>
    public class ImportantlyMessage : ObtatoInformationModel
    {
        public string Message { get; protected set; }

        public string CompleteUrl { get; protected set; }
    }
}
