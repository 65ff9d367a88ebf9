/*
 * A read-only view of one shared-data comment, filled once from a received comment record.
 */
namespace Obtato.MessageCenter.Client.Model
{
    using System;
    using Obtato.Drive.OLRenkei.Interface.DTO;

    /// <summary>
    /// 共有データのコメント 1 件
    /// </summary>
    public class DataMessageDetail
    {
        /// <summary>
        /// Copies the comment's id, time, author name and text, and the private setters keep them
        /// fixed after construction.
        /// </summary>
        public DataMessageDetail(resCommentInfo info, string myObtatoId)
        {
            this.Id = info.CommentId;
            this.Date = info.CommentDateTime;
            this.UserName = info.UserName;
            this.Text = info.CommentText;
        }

        public Guid Id { get; private set; }

        public DateTime Date { get; private set; }

        public string UserName { get; private set; }

        public string Text { get; private set; }
    }
}
