namespace Obtato.MessageCenter.Client.Model
{
    using System;
    using Obtato.Drive.OLRenkei.Interface.DTO;

    /// <summary>
    /// 共有データのコメント 1 件
    /// </summary>
    public class DataMessageDetail
    {
        public DataMessageDetail(resCommentInfo info, string myObtatoId)
        {
            this.Id = info.CommentId;
            this.Date = info.CommentDateTime;
            this.GroupName = info.GroupName;
            this.UserName = info.UserName;
            this.Text = info.CommentText;
            this.IsMine = !string.IsNullOrEmpty(myObtatoId) && info.ObtatoId == myObtatoId;
        }

        public Guid Id { get; private set; }

        public DateTime Date { get; private set; }

        public string GroupName { get; private set; }

        public string UserName { get; private set; }

        public string Text { get; private set; }

        /// <summary>
        /// 自分のコメントかどうか
        /// </summary>
        public bool IsMine { get; private set; }
    }
}
