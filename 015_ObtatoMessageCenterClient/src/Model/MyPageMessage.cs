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
            this.IsMessageRead = message.IsRead;
        }

        public string Id { get; private set; }

        public string Title { get; private set; }

        /// <summary>
        /// メッセージのページの URL
        /// </summary>
        public string CompleteUrl { get; private set; }

        /// <summary>
        /// 既読かどうか
        /// </summary>
        public bool IsMessageRead { get; set; }
    }
}
