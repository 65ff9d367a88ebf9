/*
 * Holds one my-page message copied from a portal message and tracks its read flag, reporting only
 * the first change to read to the server.
 */
namespace Obtato.MessageCenter.Client.Model
{
    using Obtato.CommonApp.CCProxy.Communication.Communicate;

    /// <summary>
    /// マイページのメッセージ
    /// </summary>
    public class MyPageMessage
    {
        public MyPageMessage(MyPortalMessage message)
        {
            this.Id = message.Id;
            this.Title = message.Title;
            this.CompleteUrl = message.Url;
            this.isMessageRead = message.IsRead;
        }

        public string Id { get; private set; }

        public string Title { get; private set; }

        /// <summary>
        /// メッセージのページの URL
        /// </summary>
        public string CompleteUrl { get; private set; }

        private bool isMessageRead;

        /// <summary>
        /// 既読かどうか（既読にするとサーバーへ既読を送る）
        /// </summary>
        public bool IsMessageRead
        {
            get { return this.isMessageRead; }
            set
            {
                // Sends only on the change from unread to read. Setting true again, or setting
                // false, sends nothing, and a reset to false lets a later true send once more.
                if (value && !this.isMessageRead)
                {
                    MessageReadSender.Singleton.PersonalSend(this.Id);
                }

                this.isMessageRead = value;
            }
        }
    }
}
