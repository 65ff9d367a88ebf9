/*
 * Keeps comment threads on shared data files in memory, keyed by "serviceType:serviceKey", and
 * keeps them in step with the drive API. Refresh fetches either every comment or only the changes.
 * PostMessage sends one comment and then reloads that thread, and SendMessageRead passes a read
 * mark to DataMessageReadSender and marks the thread read locally. Every fetch merges comments and
 * the user's read state into the dictionary through UpdateMessageInfo, replacing entries that have
 * the same id. Failures do not throw: each public call first clears the error flag, and the first
 * failure after that builds one synthetic error comment, which GetErrorMessage hands out per key.
 */
using System;
using System.Linq;
using Obtato.CommonApp.CCProxy.Communication.Communicate;
using Obtato.Drive.OLRenkei.Interface;
using Obtato.Drive.OLRenkei.Interface.DTO;
using Obtato.MessageCenter.Client.Log;
using Obtato.MessageCenter.Client.OLRenkei;
using Obtato.MessageCenter.Client.Properties;

namespace Obtato.MessageCenter.Client.Model
{
    // Common: the OL renkei helper class, not the namespace Obtato.MessageCenter.Common
    using Common = Obtato.MessageCenter.Client.OLRenkei.Common;

    public class ObtatoDataMessageModel
    {
        //ObtatoDriveAPIのStatusCode定数（200:正常終了）
        public static readonly int ObtatoDriveApi_StatusCode_OK = 200;

        //エラー発生の仮のメッセージID
        public static readonly Guid ErrorMessageId = new Guid("FFFFFFFF-FFFF-FFFF-FFFF-FFFFFFFFFFFF");

        /// <summary>
        /// エラー発生時の処理対象
        /// </summary>
        private enum ErrorType 
        {
            GetError,      //メッセージ取得時
            SendError,     //メッセージ送信時
        }

        /// <summary>
        /// メッセージリスト[key:サービス種別:サービスキー]
        /// </summary>
        private DataMessage messages;

        /// <summary>
        /// エラー発生時のメッセージ
        /// </summary>
        private DataMessageDetail errorMessage;

        /// <summary>
        /// メッセージ取得中にエラーが発生したかどうか
        /// </summary>
        private bool hasError;

        /// <summary>
        /// エラー発生時のキー情報（※共通内容は空文字をセット）
        /// </summary>
        private string errorCommentKey;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ObtatoDataMessageModel()
        {
            // The dictionary is created once and never replaced; UpdateAllMessage only clears it.
            this.messages = new DataMessage();
        }

        /// <summary>
        /// メッセージ取得
        /// </summary>
        /// <returns></returns>
        public DataMessageDetailList GetMessages(string commentKey)
        {
            // A missing key gets an empty list that is stored at once, so this never returns null
            // and even a plain lookup adds an entry; the update helpers rely on getting back the
            // stored instance.
            if (!this.messages.ContainsKey(commentKey))
            {
                this.messages[commentKey] = new DataMessageDetailList();
            }

            return this.messages[commentKey];
        }

        /// <summary>
        /// 全件取得処理の場合はtrue
        /// </summary>
        public bool IsRefreshAll { get; set; }

        /// <summary>
        /// メッセージ取得処理
        /// </summary>
        public void Refresh()
        {
            // Clearing the flag first stops an error from an earlier call being reported, and lets
            // SetupErrorMessage record the first failure of this call.
            this.ClearErrorMessage();

            if (!OnlineStatusWatcher.Instance.IsOnline) return;
            if (!AppModel.Singleton.IsLoggedIn) return;
            string accessToken = AppModel.Singleton.LoginInfo.TokenInfo.AccessToken;
            string obtatoId = AppModel.Singleton.LoginInfo.ObtatoId;

            //全件取得
            if (this.IsRefreshAll)
            {
                this.UpdateAllMessage(accessToken, obtatoId);
                // The full-fetch request is one-shot; UpdateAllMessage catches its own errors, so
                // the flag is reset even when that fetch failed, and the next call fetches only
                // changes.
                this.IsRefreshAll = false;
            }
            //差分取得
            else
            {
                this.UpdateDiffMessage(accessToken, obtatoId);
            }
        }
        

        /// <summary>
        /// メッセージ送信処理
        /// </summary>
        /// <param name="message"></param>
        public void PostMessage(string serviceType, string serviceKey, FormedMessage message)
        {
            // Offline is checked after login, so a logged-out call returns with no error entry,
            // while an offline one builds a send error that carries the unsent text.
            this.ClearErrorMessage();

            if (!AppModel.Singleton.IsLoggedIn) return;
            string accessToken = AppModel.Singleton.LoginInfo.TokenInfo.AccessToken;
            string obtatoId = AppModel.Singleton.LoginInfo.ObtatoId;
            
            //オフラインの場合は、エラー通知
            if (!OnlineStatusWatcher.Instance.IsOnline)
            {
                string commentKey = string.Format("{0}:{1}", serviceType, serviceKey);
                this.SetupErrorMessage(ErrorType.SendError, commentKey, obtatoId, (string)message);
                return;
            }

            //コメントを送信
            try
            {
                ResponseInfo res = ObtatoDriveApi.SendComment(accessToken, serviceType, serviceKey, (string)message);
                // A non-200 status is turned into an exception so it takes the same path as a
                // network failure: the error entry is built and the details are logged.
                if (res.HeaderInfo.StatusCode != ObtatoDriveApi_StatusCode_OK)
                {
                    throw new Exception(string.Format("ObtatoDriveApi.SendComment {0}", GetObtatoDriveApiErrorString(res.HeaderInfo)));
                }
            }
            catch (Exception ex)
            {
                string commentKey = string.Format("{0}:{1}", serviceType, serviceKey);
                // The thread is still reloaded after a failed send; because SetupErrorMessage
                // keeps only the first error, a later fetch failure does not replace the send
                // error that shows the unsent text.
                this.SetupErrorMessage(ErrorType.SendError, commentKey, obtatoId, (string)message);
                Logger.Instance.Error(new MaintenanceCode(1000, 100), "メッセージ登録エラー", ex);
            }

            //最新メッセージを取得
            this.UpdateThreadDiffMessage(accessToken, obtatoId, serviceType, serviceKey);
        }
        

        /// <summary>
        /// 既読通知送信
        /// </summary>
        /// <param name="serviceType"></param>
        /// <param name="serviceKey"></param>
        public void SendMessageRead(string serviceType, string serviceKey)
        {
            //オフラインの場合は処理しない
            if (!OnlineStatusWatcher.Instance.IsOnline) return;
            if (!AppModel.Singleton.IsLoggedIn) return;
            string accessToken = AppModel.Singleton.LoginInfo.TokenInfo.AccessToken;

            //メッセージリストの読込
            string commentKey = string.Format("{0}:{1}", serviceType, serviceKey);
            // An unknown thread gets an empty list here, which fails the Count check below, so
            // nothing is sent.
            var messages = this.GetMessages(commentKey);

            //既読情報更新は未読だった場合のみ送信する
            if ((messages.Count > 0) && (!messages.IsAlreadyRead))
            {
                // The read mark carries the newest comment time in the thread; for comments at
                // 10:00 and 11:30 it is 11:30.
                var info = new KidokuSendInfo();
                info.token = accessToken;
                info.serviceType = serviceType;
                info.serviceKey = serviceKey;
                info.lastCommentDateTime = messages.Max(x => x.Date);

                // Sending happens on DataMessageReadSender's thread; the local read mark below is
                // set at once and does not wait for or depend on the server reply.
                DataMessageReadSender.Singleton.Start(info);

                //未読情報送信後は、クライアント側も既読にしておく
                messages.IsAlreadyRead = true;
            }
        }


        /// <summary>
        /// 未読メッセージ取得処理
        /// </summary>
        /// <returns>指定情報が未読の場合にtrueを返す</returns>
        public bool RefreshDiffMessage(string serviceType, string serviceKey)
        {
            this.ClearErrorMessage();

            if (!OnlineStatusWatcher.Instance.IsOnline) return false;
            if (!AppModel.Singleton.IsLoggedIn) return false;
            string accessToken = AppModel.Singleton.LoginInfo.TokenInfo.AccessToken;
            string obtatoId = AppModel.Singleton.LoginInfo.ObtatoId;

            // The result is true when the thread reply held any comment at all, and false when
            // offline, logged out or on failure.
            return this.UpdateThreadDiffMessage(accessToken, obtatoId, serviceType, serviceKey);
        }

        /// <summary>
        /// 全件取得（メッセージ情報・アクセスユーザの既読情報）
        /// </summary>
        private void UpdateAllMessage(string token, string myObtatoId)
        {
            try
            {
                var res = ObtatoDriveApi.GetAllComment(token);
                if (res.HeaderInfo.StatusCode != ObtatoDriveApi_StatusCode_OK)
                {
                    throw new Exception(string.Format("ObtatoDriveApi.GetAllComment {0}", GetObtatoDriveApiErrorString(res.HeaderInfo)));
                }

                // The old threads are cleared only after the call and the parsing succeed, so a
                // failed full fetch keeps what was loaded before.
                var data = Common.JsonDeserialize<BodyInfo>(res.BodyInfo);

                //全件取得で最新の内容をセットするため、取得済みの情報をクリアする
                this.messages.Clear();

                this.UpdateMessageInfo(myObtatoId, data);
            }
            catch (Exception ex)
            {
                // An empty key makes the error entry show in every thread.
                this.SetupErrorMessage(ErrorType.GetError, string.Empty, myObtatoId, string.Empty);
                Logger.Instance.Error(new MaintenanceCode(1000, 110), "メッセージ取得エラー（全件）", ex);
            }
        }

        /// <summary>
        /// 全差分取得（メッセージ情報・アクセスユーザの既読情報）
        /// </summary>
        private void UpdateDiffMessage(string token, string myObtatoId)
        {
            try
            {
                // Change results are merged into the existing threads without clearing them.
                var res = ObtatoDriveApi.GetSabunComment(token);
                if (res.HeaderInfo.StatusCode != ObtatoDriveApi_StatusCode_OK)
                {
                    throw new Exception(string.Format("ObtatoDriveApi.GetSabunComment {0}", GetObtatoDriveApiErrorString(res.HeaderInfo)));
                }

                var data = Common.JsonDeserialize<BodyInfo>(res.BodyInfo);

                this.UpdateMessageInfo(myObtatoId, data);
            }
            catch (Exception ex)
            {
                this.SetupErrorMessage(ErrorType.GetError, string.Empty, myObtatoId, string.Empty);
                Logger.Instance.Error(new MaintenanceCode(1000, 120), "メッセージ取得エラー（全差分）", ex);
            }
        }

        /// <summary>
        /// 差分取得（指定スレッドのみ）
        /// </summary>
        private bool UpdateThreadDiffMessage(string token, string myObtatoId, string serviceType, string serviceKey)
        {
            try
            {
                var res = ObtatoDriveApi.GetThreadComment(token, serviceType, serviceKey);
                if (res.HeaderInfo.StatusCode != ObtatoDriveApi_StatusCode_OK)
                {
                    throw new Exception(string.Format("ObtatoDriveApi.GetThreadComment {0}", GetObtatoDriveApiErrorString(res.HeaderInfo)));
                }

                var data = Common.JsonDeserialize<BodyInfo>(res.BodyInfo);

                //メッセージ情報・アクセスユーザの既読情報の取得
                this.UpdateMessageInfo(myObtatoId, data);

                return data.CommentInfo.Count > 0;
            }
            catch (Exception ex)
            {
                string commentKey = string.Format("{0}:{1}", serviceType, serviceKey);
                // This error is tied to the one requested thread, so GetErrorMessage returns it
                // only for that key.
                this.SetupErrorMessage(ErrorType.GetError, commentKey, myObtatoId, string.Empty);
                Logger.Instance.Error(new MaintenanceCode(1000, 130), "メッセージ取得エラー（差分）", ex);
            }

            return false;
        }


        /// <summary>
        /// ダミーデータの作成（実装までの暫定対応）
        /// </summary>
        public void CreateDummyData(string fileId)
        {
            // Builds four sample comments with fresh ids and fixed times, stored under "OLRenkei:"
            // plus the file id; they keep the order in which they are added, not time order,
            // because UpdateDataMessageDetail appends.
            string obtatoId = AppModel.Singleton.LoginInfo.ObtatoId;

            var commentList = new DataMessageDetailList();
            commentList.Add(new DataMessageDetail(new resCommentInfo
            {
                CommentId = Guid.NewGuid(),
                CommentDateTime = new DateTime(2016, 3, 1),
                GroupName = "サンプル商事株式会社",
                UserName = "見本 太郎",
                CommentText = "購入の仕訳について確認をお願い致します。本日は終日外出しているため、回答頂いた内容は明日の確認になると思います。"
            }, obtatoId));

            commentList.Add(new DataMessageDetail(new resCommentInfo
            {
                CommentId = Guid.NewGuid(),
                CommentDateTime = new DateTime(2016, 3, 5),
                GroupName = "サンプル商事株式会社",
                UserName = "見本 太郎",
                CommentText = "修正致しました。"
            }, obtatoId));

            commentList.Add(new DataMessageDetail(new resCommentInfo
            {
                CommentId = Guid.NewGuid(),
                CommentDateTime = new DateTime(2016, 3, 6),
                GroupName = "見本会計事務所",
                UserName = "試験 花子",
                CommentText = "OKです。"
            }, obtatoId));

            commentList.Add(new DataMessageDetail(new resCommentInfo
            {
                CommentId = Guid.NewGuid(),
                CommentDateTime = new DateTime(2016, 3, 2),
                GroupName = "見本会計事務所",
                UserName = "試験 花子",
                CommentText = "確認致しました。貸方、借方が逆になっています。"
            }, obtatoId));

            foreach (var comment in commentList)
            {
                this.UpdateDataMessageDetail("OLRenkei", fileId, comment);
            }
        }


        /// <summary>
        /// ヘルパー：メッセージ情報・アクセスユーザの既読情報（共通）
        /// </summary>
        private void UpdateMessageInfo(string myObtatoId, BodyInfo info)
        {
            // メッセージ情報
            foreach (var x in info.CommentInfo)
            {
                // Comments are merged before read state so that read state for a thread lands on
                // the same list; a read entry for a thread with no comments still creates an empty
                // list holding only that state.
                var comment = new DataMessageDetail(x, myObtatoId);
                this.UpdateDataMessageDetail(x.ServiceType, x.ServiceKey, comment);
            }
            //アクセスユーザの既読情報
            foreach (var x in info.KidokuInfo)
            {
                this.UpdateKidokuInfo(x.ServiceType, x.ServiceKey, x);
            }
        }

        /// <summary>
        /// ヘルパー：メッセージ情報の取得
        /// </summary>
        private void UpdateDataMessageDetail(string serviceType, string serviceKey, DataMessageDetail message)
        {
            // The key format must match the one PostMessage, SendMessageRead and
            // RefreshDiffMessage callers build, or one thread would be split across two keys.
            string key = string.Format("{0}:{1}", serviceType, serviceKey);
            var messages = this.GetMessages(key);
            // Removing by id before adding means a comment that arrives again replaces its old
            // copy and moves to the end, so list order follows arrival, not date.
            messages.RemoveAll(x => x.Id == message.Id); //直前に既存のメッセージを登録している場合に同じメッセージが表示されてしまうため、
                                                         //API戻り値がリストに含まれている場合は、処理の前にリスト内のメッセージを削除しておく。
            messages.Add(message);
            this.messages[key] = messages;
        }

        /// <summary>
        /// ヘルパー：アクセスユーザの既読情報の取得
        /// </summary>
        private void UpdateKidokuInfo(string serviceType, string serviceKey, resKidokuInfo info)
        {
            string key = string.Format("{0}:{1}", serviceType, serviceKey);
            var messages = this.GetMessages(key);
            // Read state is overwritten with the server values, replacing any local mark that
            // SendMessageRead set.
            messages.LastReadDateTime = info.LastReadDateTime;
            messages.LaterLookFlg = info.LaterLookFlg;
            this.messages[key] = messages;
        }

        /// <summary>
        /// ヘルパー：ObtatoDriveAPIのエラー情報を文字列化して返す
        /// </summary>
        public static string GetObtatoDriveApiErrorString(HeaderInfo info)
        {
            // For example, a reply with status 401 gives "StatusCode(401) ResultCode(..)
            // ResultMessage:..", with the header's result code and message filled in.
            return string.Format("StatusCode({0}) ResultCode({1}) ResultMessage:{2}",
                                 info.StatusCode, info.ResultInfo.ResultCode, info.ResultInfo.ResultMessage);
        }

        /// <summary>
        /// ヘルパー：エラー情報の作成
        /// </summary>
        private void SetupErrorMessage(ErrorType type, string commentKey, string myObtatoId, string message)
        {
            //二重登録にならないように共通対応しておく
            if (this.hasError) return;

            // Only the first failure after ClearErrorMessage is kept; later ones in the same call
            // return above without touching the stored key or entry.
            hasError = true;
            errorCommentKey = commentKey;
            var data = new resCommentInfo();
            // The fixed all-F id marks the entry as the synthetic error comment, separate from any
            // real comment id.
            data.CommentId = ErrorMessageId;
            data.CommentDateTime = System.DateTime.Now;
            data.GroupName = string.Empty;
            data.UserName = string.Empty;
            data.ObtatoId = myObtatoId;

            //エラー発生の処理対象に応じた内容を表示（メッセージ取得時と送信時では表示内容が違う）
            if (type == ErrorType.GetError)
            {
                //メッセージ取得失敗の案内
                data.CommentText = Resources.MSG_C001;
            }
            else if (type == ErrorType.SendError)
            {
                //メッセージ送信失敗の案内（送信できなかったメッセージを含む）
                data.CommentText = string.Format(Resources.MSG_C002, message);
            }

            this.errorMessage = new DataMessageDetail(data, myObtatoId);
        }

        /// <summary>
        /// ヘルパー：エラーフラグのクリア
        /// </summary>
        private void ClearErrorMessage()
        {
            // Only the flag is reset; the old key and entry stay in their fields, but
            // GetErrorMessage ignores them while the flag is false.
            this.hasError = false;
        }
        
        /// <summary>
        /// 指定情報に対するエラーメッセージの取得
        /// </summary>
        public DataMessageDetail GetErrorMessage(string commentKey)
        {
            //エラー発生時以外は処理しない
            if (!this.hasError) return null;
            //共通対応のため、文字列が空の場合もエラーメッセージを返す
            if (string.IsNullOrEmpty(this.errorCommentKey) ||
                this.errorCommentKey == commentKey)
            {
                // For example, with an error stored for "A:1", a query for "A:1" gets the entry
                // and a query for "B:2" gets null; with an empty stored key both get it.
                return this.errorMessage;
            }

            return null;
        }
    }
}
