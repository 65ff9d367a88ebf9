/*
 * Keeps per-user records of exclusive locks in ExclusionInfo.xml; each record has an optional
 * import request and an optional upload request. Instance use follows a fixed sequence. Begin
 * waits up to WAIT milliseconds for a machine-wide named Mutex and then loads the file into
 * _configFileRoot. The Add, Update, Delete and Get methods change that in-memory list, Commit
 * writes it back, and End releases the mutex on the thread that acquired it. Instance methods
 * dereference _configFileRoot, so they need a successful Begin first, while the static getters
 * read the file directly for one-off lookups. Records are found by exclusive key or by service
 * contract ID, depending on whether the key parses as a GUID.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Obtato.MessageCenter.Common;

namespace Obtato.MessageCenter.Client.OLRenkei.Model
{
    /// <summary>
    /// 通知済み情報をファイルへ読書きするクラス
    /// </summary>
    /// <remarks>
    /// 通知済み情報ファイルの読込み時にXMLパースエラーの場合、ファイルを空にして復旧させる。
    /// </remarks>
    public class ConfigFileInfo : IDisposable
    {

        /// <summary>ロック待ち時間(ミリ秒)</summary>
        private const int WAIT = 3000;

        /// <summary>Mutex名</summary>
        private const string MUTEX_NAME = "OpenDataConfigFile";

        // Mutex オブジェクト
        private Mutex _mutex;

        // ファイル情報
        private string _cacheFilePath;

        // ファイル内容
        private ConfigFileRoot _configFileRoot;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="userFolder">ユーザ用フォルダ</param>
        public ConfigFileInfo(string userFolder)
        {
            // Mutex オブジェクトを生成
            this._mutex = new Mutex(false, MUTEX_NAME);

            // ファイルパスを作成
            this._cacheFilePath = GetConfigFilePath(userFolder);
        }

        #region IDisposable メンバ

        /// <summary>
        /// Only closes the handle and never releases ownership, so End must run before Dispose
        /// whenever Begin succeeded.
        /// </summary>
        public void Dispose()
        {
            // Mutex.Close drops this instance's handle; the named mutex stays available to other
            // holders.
            this._mutex.Close();
        }

        #endregion

        /// <summary>
        /// 通知済み情報をファイルから読み込む
        /// </summary>
        private void ReadFile()
        {
            // A missing file and XML that fails to parse both leave an empty root, so later calls
            // see an empty list; only I/O failures throw.
            try
            {
                if (File.Exists(_cacheFilePath))
                {
                    // ファイル読み込み
                    string xml = string.Empty;

                    using (StreamReader sr = new StreamReader(_cacheFilePath, Encoding.GetEncoding("UTF-8")))
                    {
                        xml = sr.ReadToEnd();
                    }
                    // A failed parse drops every stored record, and the next Commit overwrites the
                    // unreadable file with the empty root.
                    try
                    {
                        _configFileRoot = Common.Deserialize<ConfigFileRoot>(xml);
                    }
                    catch (Exception)
                    {
                        // XMLパースエラーの場合は、ファイルの中身を空にして復旧させる。
                        _configFileRoot = new ConfigFileRoot();
                    }
                }
                else
                {
                    // With no file yet, the empty root is what Commit will write, creating the
                    // folder if needed.
                    _configFileRoot = new ConfigFileRoot();
                }
            }
            catch (Exception ex)
            {
                // 例外発生時エラー（通知済みファイルオープンエラー）
                throw new OLRenkeiClientException(83012, ex);
            }
        }

        /// <summary>
        /// 排他キーの形式チェック
        /// </summary>
        /// <param name="key">排他キー</param>
        /// <returns>true:UUIDの形式 false:それ以外</returns>
        private static bool CheckKey(string key)
        {
            // A string the Guid constructor accepts is taken as an exclusive key, and anything
            // else as a service contract ID. For example "ABC123", an empty string or null makes
            // the constructor throw, so the method returns false.
            try
            {
                new Guid(key);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 通知済み情報ファイルのパス
        /// </summary>
        /// <param name="userFolder">ユーザ用フォルダ</param>
        /// <returns>通知済み情報ファイルのパス</returns>
        private static string GetConfigFilePath(string userFolder)
        {
            // Instance and static members build the same path, so both work on one file per
            // userFolder.
            return Common.GetUserFolderPath()
                + userFolder
                + "\\ExclusionInfo.xml";
        }

        /// <summary>
        /// 通知済みファイルを開く
        /// </summary>
        public void Begin()
        {
            // 制限時間内にロック
            if (this._mutex.WaitOne(WAIT, false))
            {
                // ファイルを開く
                this.ReadFile();
            }
            else
            {
                // ロック失敗
                throw new OLRenkeiClientException(83011);
            }
        }

        /// <summary>
        /// 通知済みファイルを閉じる
        /// </summary>
        public void End()
        {
            // ロック解除
            this._mutex.ReleaseMutex();
        }

        /// <summary>
        /// 通知済みファイルを書き込む
        /// </summary>
        public void Commit()
        {
            // Does not take the mutex itself; callers hold it from Begin until after Commit, so no
            // other holder reads or writes the file between the load and this write.
            try
            {
                // フォルダがない場合は作る
                System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(_cacheFilePath));

                // 書き込み
                string xml = Common.Serialize(this._configFileRoot);

                // append is false: the file is truncated and rewritten with the entire current
                // list.
                using (StreamWriter sw = new StreamWriter(_cacheFilePath, false, Encoding.GetEncoding("UTF-8")))
                {
                    sw.Write(xml);
                }
            }
            catch (Exception ex)
            {
                // 例外発生時エラー（通知済みファイルオープンエラー）
                throw new OLRenkeiClientException(83012, ex);
            }
        }

        /// <summary>
        /// 排他中一覧を取得する
        /// </summary>
        /// <param name="userFolder">ユーザ用フォルダ</param>
        /// <returns>排他中一覧</returns>
        public static List<ConfigFileData> GetDataList(string userFolder)
        {
            // Applies ReadFile's rules to a local root, so it needs no instance or Begin and
            // leaves no state behind; a missing or unparsable file yields an empty list, not null.
            try
            {
                ConfigFileRoot configFileRoot;

                string fileName = GetConfigFilePath(userFolder);

                if (File.Exists(fileName))
                {
                    // ファイル読み込み
                    string xml = string.Empty;

                    using (StreamReader sr = new StreamReader(fileName, Encoding.GetEncoding("UTF-8")))
                    {
                        xml = sr.ReadToEnd();
                    }
                    try
                    {
                        configFileRoot = Common.Deserialize<ConfigFileRoot>(xml);
                    }
                    catch (Exception)
                    {
                        // XMLパースエラーの場合は、ファイルの中身を空にして復旧させる。
                        configFileRoot = new ConfigFileRoot();
                    }

                }
                else
                {
                    configFileRoot = new ConfigFileRoot();

                }
                // The list comes from a fresh read, so changes made to it are never saved.
                return configFileRoot.ConfigFileData;
            }
            catch (Exception ex)
            {
                // 例外発生時エラー（通知済みファイルオープンエラー）
                throw new OLRenkeiClientException(83012, ex);
            }
        }

        /// <summary>
        /// 1つのデータを取得する
        /// </summary>
        /// <param name="userFolder">ユーザ用フォルダ</param>
        /// <param name="dataKey">排他キー/サービス契約ID</param>
        /// <returns>データ</returns>
        public static ConfigFileData GetData(string userFolder, string dataKey)
        {
            // サービス契約IDと排他キーの両方に対応する
            if (CheckKey(dataKey))
            {
                // SingleOrDefault returns null when nothing matches and throws
                // InvalidOperationException when two records share the key.
                return GetDataList(userFolder).SingleOrDefault(t => t.ExclusiveInfo.Exclusivekey == dataKey);
            }
            else
            {
                // Taken whenever dataKey is not in GUID format, null included.
                return GetDataList(userFolder).SingleOrDefault(t => t.ServiceContractId == dataKey);
            }
        }

        /// <summary>
        /// 取込情報を取得する
        /// </summary>
        /// <param name="userFolder">ユーザ用フォルダ</param>
        /// <param name="dataKey">排他キー/サービス契約ID</param>
        /// <returns>取込情報</returns>
        public static ImportInfo GetImportInfo(string userFolder, string dataKey)
        {
            ConfigFileData data = GetData(userFolder, dataKey);

            // A missing record and a record without ImportInfo raise the same result code, so
            // callers cannot tell them apart by code.
            if (data == null || (data != null && data.ImportInfo == null))
            {
                throw new OLRenkeiClientException(83013);
            }

            return data.ImportInfo;
        }

        /// <summary>
        /// アップロード要求情報_新ファイル用を取得する
        /// </summary>
        /// <param name="userFolder">ユーザ用フォルダ</param>
        /// <param name="dataKey">排他キー/サービス契約ID</param>
        /// <returns>アップロード要求データ</returns>
        public static UploadRequest GetUploadRequest(string userFolder, string dataKey)
        {
            ConfigFileData data = GetData(userFolder, dataKey);

            // Same rule as GetImportInfo: no record, or no UploadRequest, throws, so a returned
            // value is never null.
            if (data == null || (data != null && data.UploadRequest == null))
            {
                throw new OLRenkeiClientException(83013);
            }

            return data.UploadRequest;
        }

        /// <summary>
        /// データを追加する
        /// </summary>
        /// <param name="srcData">データ</param>
        public void AddData(ConfigFileData srcData)
        {
            // The duplicate check goes through GetData, so ServiceContractId is compared with
            // service contract IDs unless it parses as a GUID, in which case exclusive keys are
            // compared instead. A second add with a matching ID throws rather than overwriting.
            if (this.GetData(srcData.ServiceContractId) == null)
            {
                // Added in memory only; Commit must follow for the record to reach the file.
                this._configFileRoot.ConfigFileData.Add(srcData);
            }
            else
            {
                // 同一サービス契約IDなのでエラー
                throw new OLRenkeiClientException(83013);
            }
        }

        /// <summary>
        /// 1つのデータを取得する
        /// </summary>
        /// <param name="dataKey">排他キー/サービス契約ID</param>
        /// <returns>データ</returns>
        public ConfigFileData GetData(string dataKey)
        {
            // サービス契約IDと排他キーの両方に対応する
            if (CheckKey(dataKey))
            {
                // Reads ExclusiveInfo.Exclusivekey on every record, relying on each record having
                // an ExclusiveInfo, as new ConfigFileData instances get from their constructor.
                return this._configFileRoot.ConfigFileData.SingleOrDefault(t => t.ExclusiveInfo.Exclusivekey == dataKey);
            }
            else
            {
                return this._configFileRoot.ConfigFileData.SingleOrDefault(t => t.ServiceContractId == dataKey);
            }
        }

        /// <summary>
        /// 1つのデータを削除する
        /// </summary>
        /// <param name="dataKey">排他キー/サービス契約ID</param>
        public void DeleteData(string dataKey)
        {
            // データ取得
            ConfigFileData data = this.GetData(dataKey);
            // An unknown key does nothing and does not throw, so deleting the same key twice has
            // no further effect.
            if (data != null)
            {
                // データの削除
                this._configFileRoot.ConfigFileData.Remove(data);
            }
        }

        /// <summary>
        /// 取込情報を登録する
        /// </summary>
        /// <param name="dataKey">排他キー/サービス契約ID</param>
        /// <param name="srcData">取込情報</param>
        public void AddImportInfo(string dataKey, ImportInfo srcData)
        {
            // データ取得
            ConfigFileData data = GetData(dataKey);

            // データが存在しない場合
            if (data == null)
            {
                throw new OLRenkeiClientException(83013);
            }

            // Unlike AddUploadRequest, an existing ImportInfo is overwritten here without a check;
            // only a missing record throws.
            data.ImportInfo = srcData;
        }

        /// <summary>
        /// 取込情報を取得する
        /// </summary>
        /// <param name="dataKey">排他キー/サービス契約ID</param>
        public ImportInfo GetImportInfo(string dataKey)
        {
            // データ取得
            ConfigFileData data = GetData(dataKey);

            // データが存在しない、または取込情報を保持していない場合
            if (data == null || (data != null && data.ImportInfo == null))
            {
                throw new OLRenkeiClientException(83013);
            }

            // Returns the stored object itself, so changes made to it go into the next Commit.
            return data.ImportInfo;
        }

        /// <summary>
        /// 取込情報を更新する
        /// </summary>
        /// <param name="dataKey">排他キー/サービス契約ID</param>
        /// <param name="srcData">取込情報</param>
        public void UpdateImportInfo(string dataKey, ImportInfo srcData)
        {
            // データ取得
            ConfigFileData data = GetData(dataKey);

            // データが存在しない、または取込情報を保持していない場合
            if (data == null || (data != null && data.ImportInfo == null))
            {
                // An ImportInfo must already be present; AddImportInfo sets the first one.
                throw new OLRenkeiClientException(83013);
            }

            // Replaces the reference; no fields from the old ImportInfo are kept.
            data.ImportInfo = srcData;
        }

        /// <summary>
        /// 取込情報を削除する
        /// </summary>
        /// <param name="dataKey">排他キー/サービス契約ID</param>
        public void DeleteImportInfo(string dataKey)
        {
            // データ取得
            ConfigFileData data = GetData(dataKey);

            // Setting null leaves the ImportInfo element out on the next Commit because of
            // EmitDefaultValue = false; a missing record is skipped without error.
            if (data != null)
            {
                // 取込情報の削除
                data.ImportInfo = null;
            }
        }

        /// <summary>
        /// アップロード要求情報_新ファイル用を登録する
        /// </summary>
        /// <param name="dataKey">排他キー/サービス契約ID</param>
        /// <param name="srcData">アップロード要求データ</param>
        public void AddUploadRequest(string dataKey, UploadRequest srcData)
        {
            // データ取得
            ConfigFileData data = GetData(dataKey);

            // データが存在しない場合
            if (data == null)
            {
                // A missing record throws before the single-request check below.
                throw new OLRenkeiClientException(83013);
            }

            // One UploadRequest per record: a second add throws, and replacing an existing one
            // goes through UpdateUploadRequest.
            if (data.UploadRequest == null)
            {
                data.UploadRequest = srcData;
            }
            else
            {
                // アップロード要求情報_新規ファイル用 を複数登録しようとするとエラー
                throw new OLRenkeiClientException(83013);
            }
        }

        /// <summary>
        /// アップロード要求情報_新ファイル用を取得する
        /// </summary>
        /// <param name="dataKey">排他キー/サービス契約ID</param>
        public UploadRequest GetUploadRequest(string dataKey)
        {
            // データ取得
            ConfigFileData data = GetData(dataKey);

            // データが存在しない、またはアップロード要求情報を保持していない場合
            if (data == null || (data != null && data.UploadRequest == null))
            {
                throw new OLRenkeiClientException(83013);
            }

            // Returns the live object; edits made through it are written by the next Commit.
            return data.UploadRequest;
        }

        /// <summary>
        /// アップロード要求情報_新ファイル用を更新する
        /// </summary>
        /// <param name="dataKey">排他キー/サービス契約ID</param>
        /// <param name="srcData">アップロード要求データ</param>
        public void UpdateUploadRequest(string dataKey, UploadRequest srcData)
        {
            // データ取得
            ConfigFileData data = GetData(dataKey);

            // データが存在しないか、またはアップロード要求情報を保持していない場合
            if (data == null || (data != null && data.UploadRequest == null))
            {
                // Requires an existing UploadRequest, mirroring UpdateImportInfo.
                throw new OLRenkeiClientException(83013);
            }

            // すでに登録済みなので上書き
            data.UploadRequest = srcData;
        }

        /// <summary>
        /// アップロード要求情報_新ファイル用を削除する
        /// </summary>
        /// <param name="dataKey">排他キー/サービス契約ID</param>
        public void DeleteUploadRequest(string dataKey)
        {
            // データ取得
            ConfigFileData data = GetData(dataKey);

            // An unknown key does nothing; otherwise the record stays and only its upload request
            // is cleared.
            if (data != null)
            {
                // アップロード要求情報の削除
                data.UploadRequest = null;
            }
        }

        /// <summary>
        /// 複数のデータを取得する
        /// </summary>
        /// <returns>データ</returns>
        public List<ConfigFileData> GetDataList()
        {
            // Returns the internal list itself, not a copy, so adding or removing items here
            // changes what Commit writes.
            return this._configFileRoot.ConfigFileData;
        }
    }
}
