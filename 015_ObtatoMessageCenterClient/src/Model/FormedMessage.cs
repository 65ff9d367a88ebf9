/*
 * Wraps raw message text and exposes a trimmed form through ToString and an implicit conversion to
 * string, plus CanPostMessage to decide whether the text has real content. Both go through the
 * same private Trim, so the text that is posted and the check agree.
 */
using System;
using System.Linq;
using Obtato.MessageCenter.Client.Model.Launcher;

namespace Obtato.MessageCenter.Client.Model
{
    /// <summary>
    /// 入力フォーム設定等に適応済のメッセージ
    /// </summary>
    public class FormedMessage
    {
        #region キャスター定義

        /// <summary>
        /// 整形済みメッセージを文字列にキャストします
        /// </summary>
        /// <param name="m">キャスト対象のFormedMessage</param>
        public static implicit operator string(FormedMessage m)
        {
            // Lets a FormedMessage be used where a string is expected; the result is the trimmed
            // text, not RawMessage.
            return m.ToString();
        }

        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクターです
        /// </summary>
        /// <param name="message">整形する前の生のメッセージです</param>
        public FormedMessage(string message)
	    {
            // Stored unchanged; trimming happens only when ToString or CanPostMessage runs.
            this.RawMessage = message;
	    }

        #endregion

        #region プロパティ群

        /// <summary>
        /// 整形前の生メッセージを取得します
        /// </summary>
        public string RawMessage { get; private set; }
        
        #endregion

        #region 公開関数群

        /// <summary>
        /// 整形を適応して文字列を取得します
        /// </summary>
        /// <returns>整形されたメッセージです</returns>
        public override string ToString()
        {
            return this.Trim(this.RawMessage);
        }

        /// <summary>
        /// 投稿可能なメッセージかどうかを取得します
        /// </summary>
        /// <returns>投稿可能な場合は true、それ以外は false です</returns>
        /// <remarks>整形前のメッセージを対象に判定を行います</remarks>
        public bool CanPostMessage()
        {
            var t = this.Trim(this.RawMessage);

            // 先頭と末尾空白を削除後の文字列で判定する
            if (!(string.IsNullOrEmpty(t) || (0 == t.Length)))
            {
                // 文字列として空の場合を除く全ての値に対して
                // 空白・改行以外の文字を1つでも含んでいれば投稿可能とします
                return t.Any(c => ' ' != c && '　' != c && '\r' != c && '\n' != c);
            }

            // Null, empty, and text that was only spaces and line breaks all end here.
            return false;
        }

        #endregion

        #region プライベート関数群

        /// <summary>
        /// 無効な文字を除去します
        /// </summary>
        /// <param name="input">入力文字列です</param>
        /// <returns>無効な文字が除去された文字列です</returns>
        private string Trim(string input)
        {
            // Null or empty input is returned as it is, so ToString returns null for a null
            // message.
            if (string.IsNullOrEmpty(input))
            {
                return input;
            }

            // Tabs and full-width spaces at the ends are kept; only ' ', '\r' and '\n' are
            // stripped.
            return input.Trim(new char[] { ' ', '\r', '\n' });
        }

        #endregion
    }
}
