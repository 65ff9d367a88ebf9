/*
 * Runs a background loop that, every ten seconds, takes the oldest due upload request for the
 * signed-in user from the per-user config file and sends it to the remote API, either as a history
 * save (temporary save) or as a file reflect. UploadChk marks the request as processing and makes
 * the server call, then ResReflectNomalTmpSave or ResReflectNomal removes the local data and
 * raises Single with the server's data. Failures of the server call go to ResReflectAbNomal, which
 * logs them, asks the user and then deletes or reschedules the request. When the server call
 * succeeded but the local cleanup threw, ExForSts, ExConfData and ExOLYDData keep that state so a
 * later pass repeats only the cleanup. IsBusy keeps uploads one at a time, and the shared fi field
 * is opened with Begin and closed with End around each access.
 */
#region Using句
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using System.Windows;
using Obtato.Drive.OLRenkei.Interface;
using Obtato.Drive.OLRenkei.Interface.DTO;
using Obtato.MessageCenter.Client.OLRenkei.Model;
using Obtato.MessageCenter.Client.Properties;
using System.Diagnostics;
using System.Windows.Threading;
using System.Globalization;
#endregion

namespace Obtato.MessageCenter.Client.OLRenkei
{
    /// <summary>
    /// 業務支援アップロード処理
    /// </summary>
    public class Upload : OLRenkeiFunc
    {
        #region メンバ
        /// <summary>DTバージョン</summary>
        public string DtVersion { get; private set; }
        /// <summary>
        /// Cached login info. SaveHistory and ReflectingFile read this field directly, so they get
        /// whatever Main's last LoginInfo access stored here.
        /// </summary>
        private LoginInfo loginInfo;
        /// <summary>ログイン情報</summary>
        private LoginInfo LoginInfo
        {
            // Calls Common.GetLoginInfo on every access and replaces the cache whenever the new
            // value is not Equal to it, so a change of user or token is seen on the next read,
            // while an equal value keeps the cached instance.
            get
            {
                if (this.loginInfo == null)
                {
                    this.loginInfo = Common.GetLoginInfo();
                }
                else
                {
                    LoginInfo li = Common.GetLoginInfo();
                    if (!this.loginInfo.Equals(li))
                    {
                        this.loginInfo = li;
                    }
                }
                return this.loginInfo;
            }
        }
        /// <summary>
        /// 被返済のパブリックイベントとして使用するインスタンス
        /// </summary>
        protected System.EventHandler<BgUpdateEventArgs> single;
        /// <summary>
        /// 機能コード
        /// </summary>
        protected override int FuncCode
        {
            // 300 identifies this function in every OutputLog, ErrorProcess and API call made in
            // this class.
            get
            {
                return 300;
            }
        }
        /// <summary>
        /// 例外が発生した場合、再処理に利用する設定情報
        /// </summary>
        private ConfigFileData ExConfData { get; set; }
        /// <summary>
        /// 例外が発生した場合、再処理に利用するAPI応答データ
        /// </summary>
        private OLYDData ExOLYDData { get; set; }
        /// <summary>
        /// 発生している例外の状態
        /// </summary>
        private ExStatus ExForSts { get; set; }

        /// <summary>
        /// 例外が発生した場合の状況
        /// </summary>
        private enum ExStatus
        {
            /// <summary>
            /// No pending local retry, so the next request is handled from the start.
            /// </summary>
            NOTHING,
            /// <summary>
            /// The server call succeeded but the local follow-up (file or config deletion) threw.
            /// The next pass reruns only that follow-up with ExConfData and ExOLYDData, without
            /// calling the server again.
            /// </summary>
            AFTER,
        }

        /// <summary>
        /// 単一更新処理に使用するイベント
        /// 単一更新とはローカルDBから対象行のリストを返済値を用いて再度作成した上で、
        /// 対象行の情報のみ更新し、それをGUI側へ通知する処理のこと
        /// </summary>
        public virtual event EventHandler<BgUpdateEventArgs> Single;
        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dtVersion">DTバージョン</param>
        /// <param name="lst">リスト更新イベントデリゲート</param>
        /// <param name="single">単一更新イベントデリゲート</param>
        /// <param name="ctrlProgress">進捗表示制御デリゲート</param>
        public Upload(string dtVersion, EventHandler<BgUpdateEventArgs> lst, EventHandler<BgUpdateEventArgs> single, DelegateCtrlProgress ctrlProgress)
            // 親登録
            : base(null, true, lst, ctrlProgress)
        {
            this.DtVersion = dtVersion;

            // イベントの登録
            this.Single += single;

            // 例外処理のためにメンバに追加
            this.single = single;

            // 進捗報告の設定
            this.ShowProgressStatus = ShowProgress.Dependent;

            // 例外の初期化
            this.ExForSts = ExStatus.NOTHING;
            this.ExOLYDData = null;
        }

        /// <summary>
        /// オーバーライド
        /// </summary>
        public override void Dispose()
        {
            // 親の処理
            base.Dispose();

            // イベントの登録解除
            if (this.Single != null)
            {
                // Removes only the handler given to the constructor, which is kept in the single
                // field for this; other subscribers stay attached.
                this.Single -= this.single;
            }
        }

        /// <summary>
        /// 自身の開始条件を設定
        /// </summary>
        protected override bool IsStartBusy()
        {
            // アップロードは操作以外では実行しない
            return false;
        }

        /// <summary>
        /// アップロードは、リーダー側から行う
        /// </summary>
        protected override void Main()
        {
            // Never returns. Each pass waits ten seconds and then handles at most one request.
            // Exceptions are reported through Common.ErrorProcess via InvokeAction, so the loop
            // keeps running after any failure.
            while (true)
            {
                try
                {
                    Thread.Sleep(10000);
                    
                    string sID = string.Empty;
                    try
                    {
                        // The encoded user id names the per-user config file. If the login info
                        // cannot be read or encoded, the pass is skipped without any report.
                        sID = Common.EncodeString(this.LoginInfo.UserId);
                    }
                    catch (Exception)
                    {
                        continue;
                    }

                    // Skips the pass while another upload holds IsBusy.
                    if (IsBusy)
                    {
                        continue;
                    }

                    #region アップロードチェック
                    // ConfigFileInfo is created for the encoded user id on each pass and disposed
                    // when the pass ends; UploadChk and the result handlers use this same fi.
                    using (this.fi = new ConfigFileInfo(sID))
                    {
                    this.fi.Begin();
                    // Picks the request with the earliest RequestDateTime that is due by Japan
                    // time and is waiting, failed or still processing. Example: with requests for
                    // 10:00 and 10:05 at 10:03, only the 10:00 one qualifies. A request left in
                    // Processing by an interrupted run is picked up again here.
                    ConfigFileData targetDataConf = this.fi.GetDataList()
                        .Where(
                        t => t.UploadRequest != null && t.UploadRequest.RequestDateTime <= Common.GetCurrentDateTimeOfJapan()
                            && (t.UploadRequest.ProcessingState == ProcessingState.WaitingToProcess ||
                                t.UploadRequest.ProcessingState == ProcessingState.ProcessingFailure ||
                                t.UploadRequest.ProcessingState == ProcessingState.Processing)
                        ).OrderBy(t => t.UploadRequest.RequestDateTime).FirstOrDefault();
                    // The read section is closed before UploadChk opens its own Begin/End sections
                    // on the same fi.
                    this.fi.End();

                    if (targetDataConf != null)
                    {
                        // アップ件数が0件でない場合
                        #region アップロードのメイン処理
                        if (!IsBusy)
                        {
                            try
                            {
                                // Set before any work so that other checks see the upload as busy;
                                // the finally block clears it on every path.
                                IsBusy = true;
                                Action processStartDelegate = delegate
                                {
                                    CreateProgressView();
                                };
                                // The progress view opened here through InvokeAction is closed the
                                // same way in the finally block, even when the upload fails.
                                this.InvokeAction(processStartDelegate);

                                #region アップロードログ
                                try
                                {
                                    // The start log lists contract id, exclusive key, request
                                    // time, kind and state in parentheses. Any failure while
                                    // building or writing it is swallowed so that logging cannot
                                    // stop the upload.
                                    string dataRow = string.Format("({0},{1},{2},{3},{4})",
                                        targetDataConf.ServiceContractId,
                                        targetDataConf.ExclusiveInfo.Exclusivekey,
                                        targetDataConf.UploadRequest.RequestDateTime.ToString("yyyy'/'MM'/'dd HH':'mm':'ss", CultureInfo.InvariantCulture),
                                        targetDataConf.UploadRequest.RequestKind,
                                        targetDataConf.UploadRequest.ProcessingState);
                                    Common.OutputLog(FuncCode, 0, "開始" + dataRow, null);
                                }
                                catch
                                {
                                }
                                #endregion

                                this.UploadChk(targetDataConf, sID);
                                // Reaching this line means the request finished, so retry state
                                // left by an earlier pass is cleared.
                                ExForSts = ExStatus.NOTHING;
                                ExConfData = null;
                                ExOLYDData = null;
                            }
                            catch (OLRenkeiClientException ex)
                            {
                                // 例外処理(加工を次のスキャミングまで実施しない場合)
                                if (ExForSts != ExStatus.AFTER)
                                {
                                    // With ExForSts still NOTHING the error came before any
                                    // successful server result was saved, so ResReflectAbNomal
                                    // gets the exception's result code, message and server data.
                                    ResReflectAbNomal(targetDataConf, ex.ResultCode, ex.Message, ex.OLYDData, ex);
                                }
                                else
                                {
                                    // Once UploadChk has set AFTER, the error is rethrown only to
                                    // be reported by the outer handler. The request stays in the
                                    // config file, and the next pass that finds a matching request
                                    // reruns the cleanup.
                                    throw;
                                }
                            }
                            finally
                            {
                                #region アップロードログ
                                // Written on every path, success or failure, as the pair of the
                                // start log.
                                Common.OutputLog(FuncCode, 0, "終了", null);
                                #endregion

                                //プログレス制御
                                Action action = delegate
                                {
                                    this.CloseProgressView();
                                };
                                this.InvokeAction(action);

                                // Cleared last, after logging and closing the progress view, so
                                // the next pass may start another upload.
                                IsBusy = false;
                            }
                        }
                        #endregion
                    }
                    }
                    #endregion
                }
                catch (OLRenkeiClientException ex)
                {
                    // An OLRenkeiClientException keeps its own code here, while any other
                    // exception is wrapped with 83900 below; both are shown through InvokeAction.
                    Action action = delegate
                    {
                        Common.ErrorProcess(FuncCode, ex);
                    };
                    this.InvokeAction(action);
                }
                catch (Exception ex)
                {
                    Action action = delegate
                    {
                        Common.ErrorProcess(FuncCode, new OLRenkeiClientException(83900, ex));
                    };
                    this.InvokeAction(action);
                }
            }
        }

        /// <summary>
        /// 現在のDBを調べてアップロードするデータがあるかどうかを調べて
        /// アップロードする
        /// </summary>
        /// <param name="confData">配信一時保存のデータ</param>
        /// <param name="encUserId">エンコード済みユーザーID</param>
        private void UploadChk(ConfigFileData confData, string encUserId)
        {
            // 再処理時は前回の対象データで処理する
            if (ExForSts == ExStatus.AFTER)
            {
                // On a retry, the request chosen by Main is replaced by the one saved when the
                // cleanup failed.
                confData = ExConfData;
            }
            #region アップロード表を更新(アップ予定('0'、'2'、'4')を処理中('1')に修正
            fi.Begin();
            // アップロードのデータを作成する
            try
            {
                if (ExForSts != ExStatus.AFTER)
                {
                    // アップロードデータをDBに追加する
                    confData.UploadRequest.ProcessingState = ProcessingState.Processing;
                    // The state is set to Processing and committed before the server call. If the
                    // process stops mid-upload, the request still matches Main's filter on the
                    // next run.
                    this.fi.UpdateUploadRequest(confData.ServiceContractId, confData.UploadRequest);
                }
                fi.Commit();
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                fi.End();
            }
            #endregion

            // アップ件数が0件でない場合
            #region アップロードのメイン処理
            this.OnUpdate(new BgUpdateEventArgs());

            // The request kind decides both the API call and the cleanup. A temporary save keeps
            // the local data and drops only the request, while any other kind deletes the files
            // and all data for the contract.
            if (confData.UploadRequest.RequestKind.Equals(FileUploadKind.TemporarySave))
            {
                ResponseBase resSaveHistory = null;
                // 履歴保存
                if (ExForSts != ExStatus.AFTER)
                {
                    #region 通常
                    // A server error thrown here leaves ExForSts at NOTHING, so Main passes it to
                    // ResReflectAbNomal.
                    resSaveHistory = this.SaveHistory(confData);
                    try
                    {
                        ResReflectNomalTmpSave(confData, resSaveHistory);
                    }
                    catch
                    {
                        // Saved before rethrowing. Main's handler then rethrows instead of
                        // treating this as a server error, and the next pass can redo
                        // ResReflectNomalTmpSave with the same data and server result.
                        ExForSts = ExStatus.AFTER;
                        ExConfData = confData;
                        ExOLYDData = resSaveHistory.OLYDData;
                        throw;
                    }
                    #endregion
                }
                else
                {
                    // 再度実行
                    ResReflectNomalTmpSave(ExConfData, resSaveHistory);
                }
            }
            else
            {
                // 履歴保存以外
                ResponseBase res = null;
                // リフレクト
                if (ExForSts != ExStatus.AFTER)
                {
                    #region 通常
                    // Same pattern as the temporary save: a server failure propagates with NOTHING
                    // set, and a failure in the local cleanup stores the retry state.
                    res = this.ReflectingFile(confData);
                    try
                    {
                        ResReflectNomal(confData, res);
                    }
                    catch
                    {
                        ExForSts = ExStatus.AFTER;
                        ExConfData = confData;
                        ExOLYDData = res.OLYDData;
                        throw;
                    }
                    #endregion
                }
                else
                {
                    // 再度実行
                    ResReflectNomal(ExConfData, res);
                }
            }
            #endregion
        }

        #region メソッドその他
        #region Uploadクラス内メソッド
        /// <summary>
        /// 通常終了
        /// （一時保存データのみの場合）
        /// </summary>
        /// <param name="configFData">設定情報</param>
        /// <param name="res">レスポンス</param>
        private void ResReflectNomalTmpSave(ConfigFileData configFData, ResponseBase res)
        {
            // Only the upload request entry is removed, so the saved data for the contract stays
            // in the config file.
            fi.Begin();
            try
            {
                // 完了データをアップロードテーブルから消去する
                fi.DeleteUploadRequest(configFData.ServiceContractId);
                fi.Commit();
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                fi.End();
            }

            // On a retry res is null, so the server data saved in ExOLYDData is sent instead.
            if (ExForSts != ExStatus.AFTER)
            {
                // 単一更新通知
                OnSingleUpdate(new BgUpdateEventArgs(res.OLYDData));
            }
            else
            {
                OnSingleUpdate(new BgUpdateEventArgs(ExOLYDData));
            }
        }

        /// <summary>
        /// 通常終了
        /// </summary>
        /// <param name="configFData">設定情報</param>
        /// <param name="res">レスポンス</param>
        private void ResReflectNomal(ConfigFileData configFData, ResponseBase res)
        {
            #region メイン処理
            // アップロードファイルの削除
            if (File.Exists(configFData.UploadRequest.FilePath))
            {
                // Each file is deleted only if it still exists, so a rerun after a partial cleanup
                // does not fail on files that are already gone.
                File.Delete(configFData.UploadRequest.FilePath);
            }
            // アーカイブは無い場合もあり
            if (File.Exists(configFData.UploadRequest.FilePathAchirve))
            {
                File.Delete(configFData.UploadRequest.FilePathAchirve);
            }
            if (File.Exists(configFData.UploadRequest.FilePathDifference))
            {
                File.Delete(configFData.UploadRequest.FilePathDifference);
            }
            #endregion

            // Config data is removed only after the files. If a file deletion throws, the entry is
            // still there for the retry to find.
            fi.Begin();
            try
            {
                // 完了データを全て消去する
                fi.DeleteData(configFData.ServiceContractId);
                fi.Commit();
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                fi.End();
            }

            // As in the temporary-save case, a retry has no res and uses ExOLYDData.
            if (ExForSts != ExStatus.AFTER)
            {
                // 単一更新通知
                OnSingleUpdate(new BgUpdateEventArgs(res.OLYDData));
            }
            else
            {
                OnSingleUpdate(new BgUpdateEventArgs(ExOLYDData));
            }
        }

        /// <summary>
        /// 履歴保存
        /// </summary>
        /// <param name="configFData">設定情報</param>
        private ResponseBase SaveHistory(ConfigFileData configFData)
        {
            ResponseBase res;
            UploadRequest uploadReq = configFData.UploadRequest;
            List<string[]> fileInfos = new List<string[]>();
            fileInfos.Add(new string[] { uploadReq.FileLabel, uploadReq.FilePath });
            // Sends only the main file, under its label. The version sent is the request's
            // CreateVersion, or Common.Instance.DtVersion when that is empty; this class's
            // DtVersion property is not used.
            using (MemoryStream ms = new MemoryStream())
            {
                List<StreamInfo> fileInfoList = Common.GetStreamInfo(fileInfos, ms);

                // The shared stream is rewound after GetStreamInfo fills it, so the API reads it
                // from the start.
                Common.SeekStreamBegin(ms);

                // 通信クラス
                res = ObtatoDriveApi.SaveHistory(
                    FuncCode,
                    string.IsNullOrEmpty(uploadReq.CreateVersion) ? Common.Instance.DtVersion : uploadReq.CreateVersion,
                    loginInfo.AccessToken, configFData.ServiceContractId, configFData.ExclusiveInfo.Exclusivekey, fileInfoList, ms);
            }
            return res;
        }
        /// <summary>
        /// Web側へHTTP通信を行う
        /// ファイルのリフレクト
        /// </summary>
        /// <param name="configFData">設定情報</param>
        private ResponseBase ReflectingFile(ConfigFileData configFData)
        {
            ResponseBase res;
            UploadRequest uploadReq = configFData.UploadRequest;
            List<string[]> fileInfos = new List<string[]>();
            fileInfos.Add(new string[] { uploadReq.FileLabel, uploadReq.FilePath });
            // A null archive path becomes an empty string because the archive may not exist. The
            // difference file is always sent under the fixed label 差分.
            fileInfos.Add(new string[] { uploadReq.FileLabelAchirve, uploadReq.FilePathAchirve ?? "" });
            fileInfos.Add(new string[] { "差分", uploadReq.FilePathDifference });
            using (MemoryStream ms = new MemoryStream())
            {
                // Parts are passed in a fixed order: main file, archive, difference. The version
                // choice is the same as in SaveHistory.
                List<StreamInfo> fileInfoList = Common.GetStreamInfo(fileInfos, ms);

                Common.SeekStreamBegin(ms);

                // 通信クラス
                res = ObtatoDriveApi.Reflect(
                    FuncCode,
                    string.IsNullOrEmpty(uploadReq.CreateVersion) ? Common.Instance.DtVersion : uploadReq.CreateVersion,
                    loginInfo.AccessToken, configFData.ServiceContractId, configFData.ExclusiveInfo.Exclusivekey, fileInfoList, ms);
            }

            return res;
        }

        /// <summary>
        /// エラー
        /// </summary>
        /// <param name="configFData">設定情報</param>
        /// <param name="resultCode">結果コード</param>
        /// <param name="message">メッセージ</param>
        /// <param name="olydData">OLYDデータ</param>
        /// <param name="ex">例外</param>
        private void ResReflectAbNomal(ConfigFileData configFData, int resultCode, string message, OLYDData olydData, OLRenkeiClientException ex)
        {
            // The result code chooses the handling: 81000–81999 is a final server rejection,
            // 82000–82999 or 83200 is a communication error that can be retried, and any other
            // code is a local error handled by request kind. Every path ends in the finally
            // block's OnUpdate, which refreshes the list.
            try
            {
                if (81000 <= resultCode && resultCode < 82000)
                {
                    #region アップロード異常終了ログ
                    Common.OutputLog(FuncCode, ex.ResultCode, ex.Message, ex);

                    Common.OutputLog(FuncCode, 83602, LogWord.GetResultMessage(83602), null);
                    #endregion

                    // These six codes drop only the request entry and the upload's folder. Any
                    // other 81xxx code deletes all data for the contract through DeleteData.
                    switch (resultCode)
                    {
                        case 81020:
                        case 81080:
                        case 81024:
                        case 81026:
                        case 81027:
                        case 81028:
                            #region アップロード情報を削除
                            fi.Begin();
                            fi.DeleteUploadRequest(configFData.ServiceContractId);
                            fi.Commit();

                            fi.End();

                            // 処理済み、ファイルは削除されているが、存在していれば削除する
                            try
                            {
                                // Removes the folder that holds the upload file, with its
                                // contents; errors such as the folder already being gone are
                                // ignored.
                                Directory.Delete(Path.GetDirectoryName(configFData.FilePath), true);
                            }
                            catch
                            {
                            }
                            #endregion
                            break;
                        default:
                            #region 全データを削除
                            // 通信エラーも含めて、HTTP接続エラー以外は変更してスケジュールを変えない
                            fi.Begin();
                            fi.DeleteData(configFData.ServiceContractId);
                            fi.Commit();
                            fi.End();
                            #endregion
                            break;
                    }
                    string errorMessage = string.Empty;
                    // 81024, 81026, 81027 and 81028 have their own message texts, and 81026 also
                    // shows the inner exception's message. Every other code in this range uses
                    // M011.
                    switch (resultCode)
                    {
                        case 81024:
                            errorMessage = string.Format(Resources.M1010, ex.ResultCode);
                            break;
                        case 81026:
                            errorMessage = string.Format(Resources.M1014, ex.ResultCode, ex.InnerException.Message);
                            break;
                        case 81027:
                            errorMessage = string.Format(Resources.M1015, ex.ResultCode);
                            break;
                        case 81028:
                            errorMessage = string.Format(Resources.M1016, ex.ResultCode);
                            break;
                        default:
                            errorMessage = string.Format(Resources.M011, ex.ResultCode);
                            break;
                    }
                    Func<MessageBoxResult> del_messagebox = delegate() 
                    {
                        return MessageBox.Show(System.Windows.Application.Current.MainWindow, errorMessage, "サンプルアプリ", MessageBoxButton.OK
                        , MessageBoxImage.Hand);
                    };
                    // The dialog only offers OK, so its result is not used.
                    this.InvokeFunction<MessageBoxResult>(del_messagebox);

                    // エラーが発生してもデータを更新して終了
                    OnSingleUpdate(new BgUpdateEventArgs(olydData));
                }
                else if (82000 <= resultCode && resultCode < 83000 || ex.ResultCode == 83200)
                {
                    #region アップロード中断ログ
                    // && binds tighter than ||, so 83200 is handled like a code in 82000–82999.
                    Common.OutputLog(FuncCode, ex.ResultCode, ex.Message, ex);

                    Common.OutputLog(FuncCode, 83601, LogWord.GetResultMessage(83601), null);
                    #endregion

                    // 通信エラー、　時間をおいて再処理
                    Func<MessageBoxResult> del_messagebox = delegate(){
                        return MessageBox.Show(System.Windows.Application.Current.MainWindow, string.Format(Resources.M010, ex.ResultCode), "サンプルアプリ",
                        MessageBoxButton.YesNo, MessageBoxImage.Exclamation, MessageBoxResult.Yes);
                    };
                    // Yes is the default button, and the answer only changes when the request runs
                    // next.
                    MessageBoxResult dlgRes = this.InvokeFunction<MessageBoxResult>(del_messagebox);

                    #region アップロード情報を取得
                    // 通信エラー、　時間をおいて再処理
                    fi.Begin();
                    UploadRequest newUpReq = fi.GetUploadRequest(configFData.ServiceContractId);

                    // Any answer other than Yes postpones the request by one hour. Yes keeps the
                    // old RequestDateTime, which is already due, so a pass ten seconds later
                    // retries it. Example: No at 14:00 sets 15:00.
                    if (dlgRes != MessageBoxResult.Yes)
                    {
                        // 【はい】が押された場合は、即時処理
                        newUpReq.RequestDateTime = Common.GetCurrentDateTimeOfJapan().AddHours(1);
                    }
                    // ステータスを'4'にして、処理中に更新
                    newUpReq.ProcessingState = ProcessingState.ProcessingFailure;
                    // In every case the request is marked as failed, the attempt time is stored,
                    // RetryCount goes up by one and the error is kept as "<code> <message>".
                    newUpReq.ProcessingDateTime = Common.GetCurrentDateTimeOfJapan();
                    newUpReq.RetryCount++;
                    newUpReq.ErrorContent = string.Format("{0} {1}",resultCode.ToString(),message);
                    fi.UpdateUploadRequest(configFData.ServiceContractId, newUpReq);
                    fi.Commit();
                    fi.End();
                    #endregion
                    // A communication error may carry no server data, so the single update is
                    // skipped when olydData is null.
                    if (olydData != null)
                    {
                        // OLYDデータを更新
                        OnSingleUpdate(new BgUpdateEventArgs(olydData));
                    }
                }
                else
                {
                    #region ローカルエラー
                    // For a local error the user is asked whether to give up, with No as the
                    // default. Yes deletes; No schedules a retry one minute later and records the
                    // same failure fields as the communication branch.
                    if (configFData.UploadRequest.RequestKind.Equals(FileUploadKind.TemporarySave))
                    {
                        #region 一次保存ログ
                        // データエラー、　画面へメッセージを通知
                        Common.OutputLog(FuncCode, ex.ResultCode, ex.Message, ex);
                        #endregion

                        Func<MessageBoxResult> del_messagebox = delegate()
                        {
                            return MessageBox.Show(System.Windows.Application.Current.MainWindow, string.Format(Resources.M013, ex.ResultCode), "サンプルアプリ",
                        MessageBoxButton.YesNo, MessageBoxImage.Exclamation, MessageBoxResult.No);
                        };
                        if (this.InvokeFunction<MessageBoxResult>(del_messagebox) == MessageBoxResult.Yes)
                        {
                            // 【はい】が押された場合は、importDataを削除
                            fi.Begin();
                            // For a temporary save, only the request entry is dropped and the
                            // saved data is kept.
                            fi.DeleteUploadRequest(configFData.ServiceContractId);
                            fi.Commit();
                            fi.End();
                        }
                        else
                        {
                            // 通信エラー、　時間をおいて再処理
                            #region アップロード情報を取得
                            fi.Begin();
                            // 【いいえ】ならば、アップロード情報はリセットする
                            UploadRequest tmpSvUpReq = fi.GetUploadRequest(configFData.ServiceContractId);
                            // 処理時刻を１分以内にして、すぐに処理が回るようにする。
                            tmpSvUpReq.RequestDateTime = Common.GetCurrentDateTimeOfJapan().AddMinutes(1);
                            // ステータスを'4'にして、処理中に更新
                            tmpSvUpReq.ProcessingState = ProcessingState.ProcessingFailure;
                            // The one-minute delay makes the request due again within a few passes
                            // of the ten-second loop.
                            tmpSvUpReq.ProcessingDateTime = Common.GetCurrentDateTimeOfJapan();
                            tmpSvUpReq.RetryCount++;
                            tmpSvUpReq.ErrorContent = string.Format("{0} {1}", resultCode.ToString(), message);
                            fi.UpdateUploadRequest(configFData.ServiceContractId, tmpSvUpReq);
                            fi.Commit();
                            fi.End();
                            #endregion
                        }
                    }
                    else
                    {
                        #region アップロードログ
                        Common.OutputLog(FuncCode, ex.ResultCode, ex.Message, ex);
                        #endregion

                        Func<MessageBoxResult> del_messagebox = delegate()
                        {
                            return MessageBox.Show(System.Windows.Application.Current.MainWindow, string.Format(Resources.M014, ex.ResultCode), "サンプルアプリ",
                                MessageBoxButton.YesNo, MessageBoxImage.Exclamation, MessageBoxResult.No);
                        };
                        if (this.InvokeFunction<MessageBoxResult>(del_messagebox) == MessageBoxResult.Yes)
                        {
                            // 【はい】なら、reflectデータファイルとimportDataを削除
                            if (File.Exists(configFData.UploadRequest.FilePath))
                            {
                                // For a reflect, Yes removes any of the three upload files that
                                // exist, then all data for the contract.
                                File.Delete(configFData.UploadRequest.FilePath);
                            }
                            // アーカイブは無い場合もあるので確認
                            if (File.Exists(configFData.UploadRequest.FilePathAchirve))
                            {
                                File.Delete(configFData.UploadRequest.FilePathAchirve);
                            }
                            if (File.Exists(configFData.UploadRequest.FilePathDifference))
                            {
                                File.Delete(configFData.UploadRequest.FilePathDifference);
                            }
                            fi.Begin();
                            fi.DeleteData(configFData.ServiceContractId);
                            fi.Commit();
                            fi.End();
                        }
                        else
                        {
                            #region アップロード情報を取得
                            // 通信エラー、　時間をおいて再処理
                            fi.Begin();
                            // Read again from fi, so the entry that is updated is the one
                            // currently stored rather than Main's copy.
                            UploadRequest newUpReq = fi.GetUploadRequest(configFData.ServiceContractId);
                            // 処理時刻を１分以内にして、すぐに処理が回るようにする。
                            newUpReq.RequestDateTime = Common.GetCurrentDateTimeOfJapan().AddMinutes(1);
                            // ステータスを'4'にして、処理中に更新
                            newUpReq.ProcessingState = ProcessingState.ProcessingFailure;
                            newUpReq.ProcessingDateTime = Common.GetCurrentDateTimeOfJapan();
                            newUpReq.RetryCount++;
                            newUpReq.ErrorContent = string.Format("{0} {1}", resultCode.ToString(), message);
                            fi.UpdateUploadRequest(configFData.ServiceContractId, newUpReq);
                            fi.Commit();
                            fi.End();
                            #endregion
                        }
                    }

                    #endregion
                }
                return;
            }
            catch
            {
                throw;
            }
            finally
            {
                fi.End();
                // リーダーで更新(一時保存の方はJSONファイル更新が終わってから処理する)
                OnUpdate(new BgUpdateEventArgs());
            }
        }
        #endregion

        #region 単一更新時使用するメソッド
        /// <summary>
        /// 単一更新のパブリックイベント(Serviceから呼び出さす物)を発行する
        /// リーダー、非リーダーに関わらず単一更新のイベントをコールする
        /// </summary>
        /// <param name="e">通知イベント引数</param>
        protected void OnSingleUpdate(BgUpdateEventArgs e = null)
        {
            // With an argument, that data is sent to Single. With null, a new argument is built
            // from the base class's DataList. Both are raised through InvokeAction.
            if (e != null)
            {
                Action action = delegate
                {
                    Single.Invoke(this, e);
                };
                this.InvokeAction(action);
            }
            else
            {
                Action action = delegate
                {
                    Single.Invoke(this, new BgUpdateEventArgs(DataList));
                };
                this.InvokeAction(action);
            }
        }
        #endregion

        #region アップロード時使用するメソッド
        /// <summary>
        /// アップロード処理を失敗した時の処理
        /// </summary>
        /// <param name="configFData">[アップロード]配信一時保存ファイル（ファイルパス）</param>
        private void CreateSaveDataZip(ConfigFileData configFData)
        {

            // Returns without doing anything unless there is an upload request and its FilePath
            // names an existing file.
            if (configFData.UploadRequest == null)
            {
                return;
            }
            if (configFData.FilePath == null || configFData.FilePath == string.Empty)
            {
                return;
            }
            if (!File.Exists(configFData.FilePath))
            {
                return;
            }

            FileInfo uploadFileInfo = new FileInfo(configFData.FilePath);
            // アップロードファイルが保存されているディレクトリ名を取得
            string uploadFolderPath = uploadFileInfo.DirectoryName;

            // アップロード時は必ずスレッドは一本化されるため、プロセスIDからアップロードを特定する
            System.Diagnostics.Process ps = System.Diagnostics.Process.GetCurrentProcess();
            // 保存先のフォルダのパスを取得
            string zipFilePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);

            // 日付表記(YYYYMMDD_HHMMSS_MMM)に保存フォルダパスを生成
            DateTime nowTime = Common.GetCurrentDateTimeOfJapan();
            // The path is SystemLog\Common\<process> under the Documents folder, and the file name
            // joins the process name, the Japan time to milliseconds and the process id. Example:
            // process Client with id 1234 gives Common_[Client]_<yyyyMMdd_HHmmss_fff>_[1234].zip.
            zipFilePath = zipFilePath + "\\Obtato\\SystemLog\\Common\\" + ps.ProcessName + @"\"
                + "Common_[" + ps.ProcessName + "]_" +
                nowTime.ToString("yyyyMMdd_HHmmss_fff") +
                "_[" + ps.Id.ToString() + "]" + ".zip";

            try
            {
                // CreateNew fails if the file already exists, so an existing archive is never
                // overwritten; the millisecond time and the process id keep names apart.
                using (Stream outStream = new FileStream(zipFilePath, FileMode.CreateNew))
                {
                    Common.CreateZipFromDirectory(uploadFolderPath, outStream);
                }
            }
            catch (Exception ex)
            {
                // A failure inside the try is logged with 83041 and any partly written zip is
                // deleted, ignoring errors from that delete, so this step does not throw.
                Common.OutputLog(FuncCode, 83041, LogWord.GetResultMessage(83041), ex);
                if (File.Exists(zipFilePath))
                {
                    try
                    {
                        File.Delete(zipFilePath);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }


        #endregion
        #endregion
    }
}
