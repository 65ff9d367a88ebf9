/*
 * Holds one thread's comments together with the user's read state, and works out from both whether
 * the thread counts as read.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Obtato.MessageCenter.Client.Model
{
    /// <summary>
    /// そのサービスが持つメッセージデータとのコレクション
    /// </summary>
    public class DataMessageDetailList : List<DataMessageDetail>
    {
        /// <summary>
        /// 既読情報のデータ値
        /// </summary>
        private static readonly string LaterLookFlg_FALSE = "0"; //クライアントで確認済み
        /// <summary>
        /// "1" means unread or marked to look at later and overrides the dates; "0" leaves the
        /// decision to the dates.
        /// </summary>
        private static readonly string LaterLookFlg_TRUE = "1";  //未読・あとで見る


        /// <summary>
        /// 初期値の設定
        /// </summary>
        public DataMessageDetailList()
        {
            // A new list starts with no read time and flag "0", so any comment added later counts
            // as new.
            this.LastReadDateTime = DateTime.MinValue;
            this.LaterLookFlg = LaterLookFlg_FALSE;
        }

        /// <summary>
        /// 最終既読以外に新着レスがなく、あとで見るフラグもオフの場合はtrue
        /// </summary>
        public bool IsAlreadyRead
        {
            get
            {
                // An empty thread counts as read.
                if (this.Count <= 0) return true; //メッセージゼロ件
                if (this.LaterLookFlg == LaterLookFlg_TRUE) return false; //あとで見る
                //最終既読以外に新着レスがない場合は既読
                return !IsNewMessage();
            }
            set
            {
                if (value) //true時の読込処理
                {
                    // Setting true needs at least one comment, since Max has no value on an empty
                    // list; SendMessageRead checks Count first.
                    this.LastReadDateTime = this.Max(x => x.Date); //読込処理には実データの最終日を設定する
                    this.LaterLookFlg = LaterLookFlg_FALSE;
                }
                else //false時の読込処理
                {
                    this.LastReadDateTime = DateTime.MinValue; //読込処理にはMinValを設定する
                    this.LaterLookFlg = LaterLookFlg_TRUE;
                }
            }
        }
        /// <summary>
        /// 最終既読以外の新着レスのチェック処理
        /// </summary>
        /// <returns></returns>
        private bool IsNewMessage()
        {
            // For example, comments at 9:00 and 11:00 with a last read time of 10:00 give true, so
            // the thread is unread.
            return this.Exists(x => x.Date > this.LastReadDateTime);
        }

        /// <summary>
        /// 最終既読の日時を返す
        /// </summary>
        public DateTime LastReadDateTime { get; set; }

        /// <summary>
        /// 既読情報のデータ値
        /// </summary>
        public string LaterLookFlg { get; set; }
    }
}
