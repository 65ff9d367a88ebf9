/*
 * Thin entry points, each filling one request object with an exclusive key and related paths or
 * labels and then running its Execute. Open2Notify passes back the Open2NotifyResult from
 * NoticeStateWithResult. OpenNotify, SaveTemporary and Synchronize return true once Execute completes, so
 * their only failure signal is an exception from Execute. Every call builds a new request object,
 * so calls share no state.
 */
using System;
using System.Runtime.Serialization.Json;
using System.Security.Cryptography;
using Obtato.Drive.OLRenkei.Interface;
using Obtato.Drive.OLRenkei.Interface.DTO;
using Obtato.MessageCenter.Common;
using Obtato.MessageCenter.Client.OLRenkei.ComModule;
using Ionic.Zip;
using System.ServiceModel;
using Obtato.MessageCenter.Client.OLRenkei.Model;

namespace Obtato.MessageCenter.Client.OLRenkei.ComModule
{
    /// <summary>
    /// 量稲蔵の排他中通知インターフェース
    /// </summary>
    public class Open2Notify
    {
        /// <summary>
        /// 量稲蔵の排他中通知
        /// </summary>
        /// <param name="parent">親ウィンドウのハンドル</param>
        /// <param name="excludeKey">排他中キー</param>
        /// <param name="state">状態</param>
        /// <returns>通信結果</returns>
        public Open2NotifyResult Execute(IntPtr parent, string excludeKey, int state)
        {
            var method = new NoticeStateWithResult();

            // 排他中キーと状態
            method.Exclusivekey = excludeKey;
            method.ProcessingState = state;

            // The result object is passed through as it is, so callers read ResultType, ResultCode
            // and ResultMessage themselves.
            return method.Execute();
        }
    }

    /// <summary>
    /// 量稲蔵の排他中通知インターフェース(なんちゃって通知)
    /// </summary>
    public class OpenNotify
    {
        /// <summary>
        /// 量稲蔵の排他中通知
        /// </summary>
        /// <param name="parent">親ウィンドウのハンドル</param>
        /// <param name="excludeKey">排他中キー</param>
        /// <param name="state">状態</param>
        /// <returns>成否</returns>
        public bool Execute(IntPtr parent, string excludeKey, int state)
        {
            var method = new NoticeState();

            // 排他中キーと状態
            method.Exclusivekey = excludeKey;
            method.ProcessingState = state;

            // Any outcome of Execute is not inspected here.
            method.Execute();

            // True whenever this line is reached; a failure can only arrive as an exception from
            // Execute.
            return true;
        }
    }

    /// <summary>
    /// 量稲蔵
    /// </summary>
    public class SaveTemporary
    {
        /// <summary>
        /// 量稲蔵を一時保存する
        /// </summary>
        /// <param name="parent">親ウィンドウのハンドル</param>
        /// <param name="excludeKey">排他中キー</param>
        /// <param name="onlineDataPath">量稲蔵データのフルパス</param>
        /// <param name="commentLabel">コメントラベル</param>
        /// <returns>成否</returns>
        public bool Execute(IntPtr parent, string excludeKey, string onlineDataPath, string commentLabel)
        {
            var method = new NoticeSave();
            
            // 排他中キーと保存データ
            method.Exclusivekey = excludeKey;
            // FilePath carries the full path of the data to save, and FileLabel carries its
            // comment label.
            method.FilePath = onlineDataPath;
            method.FileLabel = commentLabel;
            
            // Unlike Open2Notify, no result is passed back; only an exception from Execute would
            // stop the true below.
            method.Execute();

            return true;
        }
    }

    /// <summary>
    /// 量稲蔵→会計
    /// </summary>
    public class Synchronize
    {
        /// <summary>
        /// 量稲蔵から取り込む
        /// </summary>
        /// <param name="parent">親ウィンドウのハンドル</param>
        /// <param name="excludeKey">排他中キー</param>
        /// <param name="onlineDataPath">量稲蔵データのフルパス</param>
        /// <param name="diffDataPath">差分データのフルパス</param>
        /// <param name="carriedDataPath">控データのフルパス</param>
        /// <param name="carriedDataLabel">控データ日付</param>
        /// <returns>成否</returns>
        public bool Execute(IntPtr parent, string excludeKey, string onlineDataPath, string diffDataPath, string carriedDataPath, string carriedDataLabel) 
        {
            var method = new NoticeReflect();

            // 排他中キーとデータ
            method.Exclusivekey = excludeKey;
            // The main data, the difference data and the carried-over data with its label all
            // travel in one NoticeReflect request.
            method.FilePath = onlineDataPath;
            
            // 差分データ
            method.FilePathDifference = diffDataPath;
            
            // 控データ
            method.FilePathAchirve = carriedDataPath;
            method.FileLabelAchirve = carriedDataPath;
            // The label sent with the carried-over data is carriedDataLabel.
            method.FileLabelAchirve = carriedDataLabel;

            method.Execute();

            // As with SaveTemporary, true only means Execute returned without throwing.
            return true;
        }
    }
}
