/*
 * Shared helpers for a client that swaps accounting data between a cloud service and a locally
 * installed accounting product. GetStreamInfo zips local files and appends them to one combined
 * stream. UpdateCacheFile cuts a received combined stream back into parts, unzips them and places
 * them in a per-user cache folder whose name comes from a SHA-256 hash of the user id. The
 * UpdateConfigFile methods record the exclusive-lock and import state through a Begin, change,
 * Commit, End sequence on ConfigFileInfo. WatchImport then polls that state until the import
 * completes, fails or times out. ErrorProcess turns the numeric result codes used throughout into
 * a log entry and a dialog box.
 */
using Ionic.Zip;
using System;
using Obtato.Drive.OLRenkei.Interface.DTO;
using Obtato.MessageCenter.Client.OLRenkei.Model;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;
using System.Windows;
using System.Diagnostics;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using Obtato.MessageCenter.Client.Log;
using Obtato.MessageCenter.Client.Model.Launcher;
using System.Security.Cryptography;
using System.Management;
using Obtato.MessageCenter.Client.ProductInfoHelper;

namespace Obtato.MessageCenter.Client.OLRenkei
{
    /// <summary>
    /// Holds a lazily created singleton for the state that needs the product lookup (the resolved
    /// path and its activation flag); almost everything else is static. Several static methods read
    /// the private field instance directly, so Instance or CreateInstance must have run before
    /// them.
    /// </summary>
    public class Common
    {
        # region "定数クラス"
        /// <summary>
        /// 定数クラス
        /// </summary>
        public class CONSTANT
        {
            /// <summary>システム名</summary>
            public const string SYSTEM_NAME = "サンプル マイポータル";
            /// <summary>CCフォルダまで</summary>
            public const string PATH_CC = @"CC\";
            /// <summary>コンフィグファイル名</summary>
            public const string CONFIG_FILE_NAME = "ExclusionInfo.xml";
            /// <summary>マイポータル起動判定用YmStartupUI排他設定ファイル名</summary>
            public const string OL_RENKEI_STATE_FILE_NAME = @"OLRenkeiState.xml";
            /// <summary>KDOの拡張子</summary>
            public const string EXT_KDO = ".KDO";
            /// <summary>DATの拡張子</summary>
            public const string EXT_DAT = ".DAT";
            /// <summary>データ取得時の最大待機時間</summary>
            public const long IMPORT_WATCH_TIME = 600;
            /// <summary>秒とティック数の変換</summary>
            public const long IMPORT_WATCH_CONVERT = 10000000;
            /// <summary>インポートデータ監視間隔</summary>
            public const int IMPORT_WAIT_TIME = 3;
            /// <summary>DAT送信後（AE起動待ち、AE終了待ち時）の監視間隔</summary>
            public const int UPLOAD_WAIT_TIME = 10;
            /// <summary>バッファサイズ</summary>
            public const int BUFFER_SIZE = 1024000;

        }
        # endregion

        # region "列挙型クラス"
        /// <summary>
        /// 列挙型クラス
        /// </summary>
        public class ENUMERATED
        {
            # region "マイポータル処理状態種類"
            /// <summary>
            /// マイポータル処理状態種類
            /// </summary>
            public enum MYPORTAL_STATE
            {
                /// <summary>正常</summary>
                SUCCESS = 0,
                /// <summary>異常</summary>
                ERROR = 1
            }
            #endregion

            # region "インポート状態種類"
            /// <summary>
            /// インポート状態種類
            /// </summary>
            public enum IMPORT_STATE
            {
                /// <summary>マイポータル未受付</summary>
                NO_REPLY = -1,
                /// <summary>実行中（仕訳インポート処理中）</summary>
                EXECUTTING= 0,
                /// <summary>完了</summary>
                COMPLETE = 1,
                /// <summary>エラー終了</summary>
                ERROR = 2,
                /// <summary>クラウド会計立上げ処理</summary>
                KAIKE_DT_OPEN = 3
            }
            #endregion

            #region "クラウド会計起動モード"
            /// <summary>
            /// クラウド会計起動モード
            /// </summary>
            public enum EXE_MODE
            {
                /// <summary>初回起動（GetCache）</summary>
                START_FIRST = 0,
                /// <summary>一度閉じて再度起動（GetSabun）</summary>
                START_AGAIN = 1,
                /// <summary>終了後リトライ（SetExecute）</summary>
                RESUME_EDIT = 2
            }
            #endregion
        }
        #endregion

        #region "インスタンス生成"

        /// <summary>
        /// WMI query over every process in one Windows session; {0} is filled with the caller's own
        /// session id, so processes of other logged-on users are not seen.
        /// </summary>
        const string WQL_GET_PROCESS = "SELECT * FROM WIN32_PROCESS WHERE SESSIONID = {0}";
        /// <summary>
        /// Name of the WMI property read from each process row; rows where it is null are skipped
        /// by the callers.
        /// </summary>
        const string STR_EXE_PATH = "EXECUTABLEPATH";

        /// <summary>
        /// 共通モジュールのインスタンス
        /// </summary>
        private static Common instance;

        /// <summary>
        /// Lazy singleton accessor with no lock: the first read creates the object, and later reads
        /// return the same one until CreateInstance replaces it.
        /// </summary>
        public static Common Instance
        {
            get
            {
                if (instance == null)
                {
                    // Only the accessor and explicit CreateInstance calls set the field, so code
                    // reading instance directly gets null until one of them has run.
                    CreateInstance();
                }

                return instance; 
            }
        }

        /// <summary>
        /// 共通モジュールのインスタンスを生成する
        /// </summary>
        public static void CreateInstance()
        {
            // Replaces any earlier instance, so a cached product path and activation flag are
            // dropped and looked up again on the next GetKaikeiAeFullPath call.
            instance = new Common();
        }

        /// <summary>
        /// クラウド会計のバージョン（メジャー.マイナー.ビルド）
        /// </summary>
        public string DtVersion
        {
            get
            {
                // Resolving the path may scan the registry (see GetKaikeiAeFullPath); an empty
                // path skips the version read and yields an empty string.
                string aeFullPath = GetKaikeiAeFullPath();
                string result = String.Empty;
                if (!aeFullPath.Equals(String.Empty))
                {
                    try
                    {
                        System.Diagnostics.FileVersionInfo versionInfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(aeFullPath);
                        result = versionInfo.ProductMajorPart.ToString() + "." + versionInfo.ProductMinorPart.ToString() + "." + versionInfo.ProductBuildPart.ToString();
                    }
                    catch (Exception)
                    {
                        // 例外が発生した場合は空文字を返す
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Set only by KaikeiAeCheckInitialize, and true only when a product passed both the
        /// activation check and the product-type check.
        /// </summary>
        public bool IsKaikeiAeActivate { get; private set; }

        /// <summary>
        /// Full path of the chosen product executable, or empty when none qualified; the private
        /// setter keeps all writes inside KaikeiAeCheckInitialize.
        /// </summary>
        public string KaikeiAeFullPath { get; private set; }

        public string GetKaikeiAeFullPath()
        {
            // An empty value triggers a fresh scan, so while no product qualifies every call
            // repeats the registry lookup; once a path is found it is reused without checking
            // again.
            if (string.IsNullOrEmpty(KaikeiAeFullPath))
            {
                KaikeiAeCheckInitialize();
            }
            return KaikeiAeFullPath;
        }

        /// <summary>
        /// Looks up the installed products and picks the one whose path this class will start and
        /// watch. Both results are reset first, so any exception, including one from the registry
        /// read, leaves an empty path and false rather than stale values.
        /// </summary>
        public void KaikeiAeCheckInitialize()
        {
            KaikeiAeFullPath = string.Empty;
            IsKaikeiAeActivate = false;

            try
            {
                // A null result means no launcher data, and both fields stay at their reset
                // values.
                var all = LauncherInfo15.LoadFromRegistry();
                if (all != null)
                {
                    // Keeps entries from generation KANRI_17 onward whose Code is in 1000–1999 and
                    // does not end in 0, and that have a path. For example codes 1010, 1013 and
                    // 1017 leave 1013 and 1017, tried in the order 1017 then 1013.
                    var list = all.Where(i => (i.Generation >= LauncherSeriesGeneration.KANRI_17 && i.Code / 1000 == 1
                        && i.Code % 10 != 0 && !string.IsNullOrEmpty(i.ProductPath))).OrderByDescending(i => i.Code);

                    // Highest code first; the first entry that passes both checks wins and ends
                    // the method, so lower codes are never opened.
                    foreach (var info in list)
                    {
                        using (var infoHelper = new ProductInfoHelper.ProductInfoHelper())
                        {
                            // The helper is disposed after each entry, whether that entry matched
                            // or not.
                            infoHelper.Inizialize(info.ProductPath);
                            //有効化済み（通常のパッケージ品も体験版も有効化済みとして扱う） クラウド会計
                            if (infoHelper.IsActivated && infoHelper.IsKaikeiAE)
                            {
                                // Both fields are set together before returning, so a non-empty
                                // path always goes with IsKaikeiAeActivate being true.
                                KaikeiAeFullPath = info.ProductPath;
                                IsKaikeiAeActivate = true;
                                return;
                            }
                        }
                    }
                }
            }
            catch
            {

            }
        }

        #endregion  

        #region "外部公開メソッド"

        /// <summary>
        /// 現在実行中のプロセスのバージョン（メジャー.マイナー.ビルド）を取得する
        /// </summary>
        /// <returns></returns>
        public static string GetCurrentProccessVersion()
        {
            // Reads the executable of the running process; the three-part product version is built
            // the same way as DtVersion.
            string exePath = Process.GetCurrentProcess().MainModule.FileName;
            string result = string.Empty;

            // A failure while reading version data is swallowed, so callers get an empty string
            // rather than an exception.
            if (!string.IsNullOrEmpty(exePath))
            {
                try
                {
                    System.Diagnostics.FileVersionInfo versionInfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(exePath);
                    result = string.Format("{0}.{1}.{2}", versionInfo.ProductMajorPart, versionInfo.ProductMinorPart, versionInfo.ProductBuildPart);
                }
                catch
                {
                }
            }

            return result;
        }


        /// <summary>
        /// ログイン情報取得（仕訳インポート時に使用）
        /// </summary>
        /// <returns>ログイン情報</returns>
        public static LoginInfo GetLoginInfo()
        {
            // ログイン情報を取得する。
            Obtato.CommonApp.CCProxy.Communication.DataDef.LoginInfo loginInfo = Obtato.CommonApp.CCProxy.Communication.Communicate.AppModel.Singleton.LoginInfo;
            // ログイン情報を関数戻り値用変数に設定する。
            var modeLoginInfo = new LoginInfo();
            // Unlike GetLoginInfoEx there are no null checks, so this must only be called while a
            // login with a token exists, or it throws a NullReferenceException.
            modeLoginInfo.AccessToken = loginInfo.TokenInfo.AccessToken;
            modeLoginInfo.UserId = loginInfo.UserId;
            modeLoginInfo.ObtatoId = loginInfo.ObtatoId;
            // ログイン情報を返却する。
            return modeLoginInfo;
        }

        /// <summary>
        /// ログイン情報を取得する。
        /// ログインしていない、またはアクセストークンを持っていない場合は null を返却する
        /// </summary>
        /// <returns></returns>
        public static LoginInfo GetLoginInfoEx()
        {
            // ログイン情報を取得する。
            Obtato.CommonApp.CCProxy.Communication.DataDef.LoginInfo loginInfo = Obtato.CommonApp.CCProxy.Communication.Communicate.AppModel.Singleton.LoginInfo;

            // Any missing link (no login, no token object, or an empty token) yields null, so
            // callers can test for a login without catching exceptions.
            if (loginInfo == null || loginInfo.TokenInfo == null || string.IsNullOrEmpty(loginInfo.TokenInfo.AccessToken))
            {
                return null;
            }

            // ログイン情報を関数戻り値用変数に設定する。
            // ログイン情報を返却する。
            return new LoginInfo()
            {
                AccessToken = loginInfo.TokenInfo.AccessToken,
                UserId = loginInfo.UserId,
                ObtatoId = loginInfo.ObtatoId
            };
        }

        /// <summary>
        /// ログ出力
        /// 
        /// 正常終了
        /// Info(new MaintenanceCode(funcCode + 80000), string.Format("{0} {1}", LogWord.GetFuncName(funcCode), procMessage));
        /// 異常終了
        /// Error(new MaintenanceCode(funcCode + 80000, procCode), message, ex);
        /// 
        /// maintenanceCode  引数 funcCode に 80000 を足したものを渡す
        /// message          引数 funcCode から LogWord.GetFuncName(funcCode) で得た文字列に引数 procMessage を連結したもの
        /// innerException   procCode が 0 なら渡さない
        /// </summary>
        /// <param name="funcCode">機能コード</param>
        /// <param name="procCode">処理コード（0は正常）</param>
        /// <param name="ex">エラー情報</param>
        public static void OutputLog(int funcCode, int procCode, string procMessage, Exception ex = null)
        {
            try
            {
                // The message is the function name looked up for funcCode, a space, then
                // procMessage.
                string message = string.Format("{0} {1}", LogWord.GetFuncName(funcCode), procMessage);

                // procCode 0 marks success and writes an Info entry; any other value is written as
                // an Error carrying procCode and the exception.
                if (procCode == 0)
                {
                    // The maintenance code is funcCode shifted by 80000; for example funcCode 1200
                    // logs under 81200.
                    Logger.Instance.Info(new MaintenanceCode(funcCode + 80000), message);
                }
                else
                {
                    // Any logging failure is swallowed by the surrounding catch, so this method
                    // never throws to its caller.
                    Logger.Instance.Error(new MaintenanceCode(funcCode + 80000, procCode), message, ex);
                }
            }
            catch
            {
            }
        }

        
        /// <summary>
        /// ファイルストリーム情報取得 
        /// </summary>
        /// <param name="fileList">パスが与えられたストリーム配列</param>
        /// <param name="destStream">結合ストリーム</param>
        /// <returns>ストリーム情報DTO</returns>
        public static List<StreamInfo> GetStreamInfo(List<string[]> fileList, Stream destStream)
        {
            // ストリーム情報を取得する
            var result = new List<StreamInfo>();

            // 一時作業用のディレクトリを生成する
            string workDir = System.IO.Path.GetTempPath() + @"CC\" + System.IO.Path.GetRandomFileName();
            // Each call works in its own random folder under %TEMP%\CC\, and every exit path
            // deletes it, the error paths included.
            Directory.CreateDirectory(workDir);

            // Each entry is a pair: index 0 is the name stored in the result, and index 1 is the
            // source file path. Results come out in the same order as fileList, and that order is
            // what lets the receiver split the combined stream.
            foreach (var filePath in fileList)
            {
                // An empty path adds a zero-length entry and writes nothing to destStream; a
                // receiver such as UpdateCacheFile skips zero-size entries, so the parts stay
                // aligned.
                if (filePath[1] == "")
                {
                    //パス未存在の場合、0バイトのファイルをストリーム情報に設定する
                    result.Add(new StreamInfo(0, ""));
                }
                else
                {
                    // A path that does not exist (or is null) aborts the whole call with 83031
                    // after the work folder is removed; entries already written to destStream are
                    // left there.
                    if (System.IO.File.Exists(filePath[1]) == false)
                    {
                        Directory.Delete(workDir, true);
                        throw new OLRenkeiClientException(83031);
                    }

                    //ファイル圧縮
                    string zipFilePath = workDir + @"\" + System.IO.Path.GetRandomFileName();
                    try
                    {
                        // CreateNew fails if the file exists, but the random name makes a clash
                        // unlikely; any zip failure is reported as 83041.
                        using (Stream zipStream = new FileStream(zipFilePath, FileMode.CreateNew))
                        {
                            CreateZip(filePath[1], zipStream);
                        }
                    }
                    catch (Exception ex)
                    {
                        Directory.Delete(workDir, true);
                        throw new OLRenkeiClientException(83041, ex);
                    }

                    //結合ストリーム作成
                    try
                    {
                        using (var fileStream = new FileStream(zipFilePath, FileMode.Open, FileAccess.Read))
                        {
                            // Copies the zip into destStream in chunks of at most BUFFER_SIZE
                            // bytes. For example a 2,500,000-byte zip is copied as 1,024,000, then
                            // 1,024,000, then 452,000 bytes.
                            long length = fileStream.Length;
                            int bytes = Obtato.MessageCenter.Client.OLRenkei.Common.CONSTANT.BUFFER_SIZE;
                            int cnt = 0;
                            byte[] buffer = new byte[bytes];
                            bytes = (length - cnt > bytes) ? bytes : (int)(length - cnt);

                            // bytes becomes 0 once cnt reaches the file length, which also covers
                            // an empty zip with no reads.
                            while (bytes > 0)
                            {
                                var readBytes = fileStream.Read(buffer, 0, bytes);
                                destStream.Write(buffer, 0, readBytes);

                                cnt += readBytes;
                                bytes = (length - cnt > bytes) ? bytes : (int)(length - cnt);
                            }

                            // The size recorded is the zip length, not the original file size, so
                            // the receiver reads exactly this many bytes per part.
                            result.Add(new StreamInfo(fileStream.Length, filePath[0]));
                        }
                    }
                    catch (Exception ex)
                    {
                        Directory.Delete(workDir, true);
                        throw new OLRenkeiClientException(83051, ex);
                    }
                }
            }


            // Reached only when every entry succeeded; the zip files are no longer needed because
            // their bytes now sit in destStream.
            Directory.Delete(workDir, true);
            return result;
        }


        /// <summary>
        /// 文字列エンコード
        /// </summary>
        /// <param name="srcString">エンコード元文字列</param>
        /// <returns>エンコード済み文字列</returns>
        public static string EncodeString(string srcString)
        {
            // Hashes the UTF-8 bytes with SHA-256 and writes them as uppercase hex, always 64
            // characters. The result is used as the per-user folder name, so the same id always
            // maps to the same folder.
            var sb = new StringBuilder();
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(srcString);
            byte[] hash = new SHA256CryptoServiceProvider().ComputeHash(bytes);

            for (int i = 0; i < hash.Length; i++)
            {
                // X2 pads each byte to two digits, so a byte of value 10 becomes "0A" and the
                // length stays fixed.
                sb.AppendFormat("{0:X2}", hash[i]);
            }
            return sb.ToString();
        }

        /// <summary>
        /// API の実行結果をチェックし、失敗していれば ResultCode に 80000 を足したコードで例外を送出する
        /// </summary>
        /// <param name="resultInfo"></param>
        /// <param name="olydData"></param>
        public static void CheckObtatoDriveApiResult(ResultInfo resultInfo, OLYDData olydData)
        {
            // On success nothing happens, so callers can run this right after each API call and
            // carry on.
            if (resultInfo.Success == false)
            {
                // The outer code is the API code plus 80000; for example API code 1020 becomes
                // 81020, which ErrorProcess maps to resource M1002. The inner exception keeps the
                // raw code and message.
                throw new OLRenkeiClientException(resultInfo.ResultCode + 80000, olydData,
                    new OLRenkeiClientException(resultInfo.ResultCode, resultInfo.ResultMessage));
            }
        }

        /// <summary>
        /// エラー処理
        /// </summary>
        /// <param name="ex">エラー情報</param>
        /// <returns></returns>
        public static void ErrorProcess(int funcCode, OLRenkeiClientException ex)
        {
            // A null exception is a no-op, so callers may pass the result of a catch that may not
            // have run.
            if (ex == null)
            {
                return;
            }
            else
            {
                // ResultCode -1 is handled as a normal end: it is logged as Info with the
                // exception message and no dialog is shown.
                if (ex.ResultCode != -1)
                {
                    string message = string.Empty;
                    MessageBoxImage mbi = MessageBoxImage.None;


                    // Each case picks a resource message format, always given the code as {0}, and
                    // an icon. The 81xxx and 82xxx codes listed here get Error icons; the listed
                    // 83xxx codes get Warning icons.
                    switch (ex.ResultCode)
                    {
                        case 81000:
                        case 81001:
                        case 81010:
                        case 82000:
                        case 82010:
                            message = string.Format(Properties.Resources.M1001, ex.ResultCode.ToString());
                            mbi = MessageBoxImage.Error;
                            break;

                        case 81020:
                            message = string.Format(Properties.Resources.M1002, ex.ResultCode.ToString());
                            mbi = MessageBoxImage.Error;
                            break;

                        case 82020:
                            message = string.Format(Properties.Resources.M1003, ex.ResultCode.ToString());
                            mbi = MessageBoxImage.Error;
                            break;

                        case 81021:
                            message = string.Format(Properties.Resources.M1004, ex.ResultCode.ToString());
                            mbi = MessageBoxImage.Error;
                            break;

                        case 81040:
                            message = string.Format(Properties.Resources.M1005, ex.ResultCode.ToString());
                            mbi = MessageBoxImage.Error;
                            break;

                        case 81050:
                            message = string.Format(Properties.Resources.M1006, ex.ResultCode.ToString());
                            mbi = MessageBoxImage.Error;
                            break;

                        case 81030:
                        case 81060:
                        case 81080:
                        case 81090:
                        case 82030:
                            message = string.Format(Properties.Resources.M1007, ex.ResultCode.ToString());
                            mbi = MessageBoxImage.Error;
                            break;

                        case 81022:
                            message = string.Format(Properties.Resources.M1008, ex.ResultCode.ToString());
                            mbi = MessageBoxImage.Error;
                            break;

                        case 81023:
                            message = string.Format(Properties.Resources.M1009, ex.ResultCode.ToString());
                            mbi = MessageBoxImage.Error;
                            break;

                        case 81024:
                            message = string.Format(Properties.Resources.M1010, ex.ResultCode.ToString());
                            mbi = MessageBoxImage.Error;
                            break;

                        case 81025:
                            message = string.Format(Properties.Resources.M1011, ex.ResultCode.ToString());
                            mbi = MessageBoxImage.Error;
                            break;

                        case 81026:
                            // This is the only format that also takes a second argument, the inner
                            // exception's message, so exceptions with code 81026 are expected to
                            // carry an inner exception.
                            message = string.Format(Properties.Resources.M1014, ex.ResultCode.ToString(), ex.InnerException.Message);
                            mbi = MessageBoxImage.Error;
                            break;

                        case 81027:
                            message = string.Format(Properties.Resources.M1015, ex.ResultCode.ToString());
                            mbi = MessageBoxImage.Error;
                            break;

                        case 81028:
                            message = string.Format(Properties.Resources.M1016, ex.ResultCode.ToString());
                            mbi = MessageBoxImage.Error;
                            break;

                        case 82900:
                            message = string.Format(Properties.Resources.M1012, ex.ResultCode.ToString());
                            mbi = MessageBoxImage.Error;
                            break;

                        case 83200:
                            message = string.Format(Properties.Resources.M1013, ex.ResultCode.ToString());
                            mbi = MessageBoxImage.Error;
                            break;

                        case 83501:
                        case 83502:
                            message = string.Format(Properties.Resources.M2001, ex.ResultCode.ToString());
                            mbi = MessageBoxImage.Warning;
                            break;

                        case 83301:
                        case 83302:
                            message = string.Format(Properties.Resources.M2002, ex.ResultCode.ToString());
                            mbi = MessageBoxImage.Warning;
                            break;

                        case 83011:
                        case 83012:
                        case 83013:
                        case 83014:
                        case 83015:
                        case 83031:
                        case 83032:
                        case 83033:
                        case 83041:
                        case 83051:
                        case 83061:
                        case 83900:
                            message = string.Format(Properties.Resources.M2003, ex.ResultCode.ToString());
                            mbi = MessageBoxImage.Warning;
                            break;

                        // Any code not listed gets the same M2003 text and Warning icon as the
                        // 83xxx group above.
                        default:
                            message = string.Format(Properties.Resources.M2003, ex.ResultCode.ToString());
                            mbi = MessageBoxImage.Warning;
                            break;
                    }

                    // エラーログ出力
                    OutputLog(funcCode, ex.ResultCode, ex.Message, ex);

                    // UI スレッド側でメッセージ表示する
                    Application.Current.Dispatcher.Invoke(() =>
                        MessageBox.Show(Application.Current.MainWindow,
                            message,
                            CONSTANT.SYSTEM_NAME,
                            MessageBoxButton.OK,
                            mbi));
                }
                else
                {
                    // 正常ログ出力
                    OutputLog(funcCode, 0, ex.Message);
                }
            }
        }
        
        /// <summary>
        /// 指定されたフォルダをZip圧縮しストリームに書き込む
        /// </summary>
        /// <param name="directoryPath">圧縮対象フォルダパス</param>
        /// <param name="stream">書込先ストリーム</param>
        public static void CreateZipFromDirectory(string directoryPath, Stream stream)
        {
            // Archive names are encoded in Shift_JIS, the same encoding ExtractZip reads with, so
            // Japanese file names survive a round trip.
            using (var zipFile = new ZipFile(Encoding.GetEncoding("shift_jis")))
            {
                // Zip64 records are written only when sizes or counts need them. A threshold of -1
                // turns off DotNetZip's parallel deflate, so compression runs on one thread.
                zipFile.UseZip64WhenSaving = Zip64Option.AsNecessary;
                zipFile.ParallelDeflateThreshold = -1;

                // An empty archive path puts the folder's contents at the archive root instead of
                // under a folder name.
                zipFile.AddDirectory(directoryPath, "");

                zipFile.Save(stream);
            }
        }

        /// <summary>
        /// 排他キーからエンコード済みユーザーＩＤ（ユーザーフォルダ名）を検索する
        /// </summary>
        /// <param name="exclusiveKey">排他キー</param>
        /// <returns>エンコード済みユーザーＩＤ</returns>
        public static string SerchEncodeUserId(string exclusiveKey)
        {
            // Each first-level folder under %AppData%\Obtato\CC\ is treated as one user, named by
            // the hashed user id.
            var userList = Directory.GetDirectories(GetUserFolderPath(), "*", SearchOption.TopDirectoryOnly).ToList<string>();

            // The first folder whose config lists the key wins, in the order the file system
            // returns them.
            foreach (var userFolderPath in userList)
            {
                //コンフィグファイルチェック
                string configFilePath = userFolderPath + @"\" + Common.CONSTANT.CONFIG_FILE_NAME;

                if (System.IO.File.Exists(configFilePath))
                {
                    string xml = string.Empty;

                    try
                    {
                        // The config is read as UTF-8 and parsed with the DataContract serializer.
                        // Any read or parse error, including several entries with the same key
                        // making SingleOrDefault throw, skips that folder instead of failing the
                        // search.
                        using (StreamReader stream = new StreamReader(configFilePath, System.Text.Encoding.GetEncoding("UTF-8")))
                        {
                            xml = stream.ReadToEnd();
                        }

                        ConfigFileRoot configFileRoot = Deserialize<ConfigFileRoot>(xml);
                        if (configFileRoot.ConfigFileData.SingleOrDefault(cfd => cfd.ExclusiveInfo.Exclusivekey == exclusiveKey) != null)
                        {
                            // Returns only the last path segment, which is the hashed user id, not
                            // the full path.
                            return Path.GetFileName(userFolderPath);
                        }
                    }
                    catch
                    {
                    }
                }
            }

            // Reached when no folder has a config listing the key, including when the root folder
            // holds no user folders.
            throw new OLRenkeiClientException(83013);
        }

        /// <summary>
        /// 会計DTの起動判定
        /// </summary>
        /// <returns>true:起動 false:起動していない</returns>
        public static bool CheckDtState(bool processCheckOnly = false)
        {
            // Returns true when the product is not running, or when it is running and replies 1 to
            // the message. It returns false when it is running and processCheckOnly is set, or
            // when the reply is anything but 1.
            string proccessName;
            bool result = false;
            bool isKaikeiProcess = false;

            // Reads the instance field directly, so the singleton must already exist; with no
            // qualifying product the path is empty.
            string fullPath = instance.GetKaikeiAeFullPath();
            // WMIからプロセス情報を取得する
            int thisSessionId = System.Diagnostics.Process.GetCurrentProcess().SessionId;
            // Only executables in the caller's Windows session are compared, case-insensitively,
            // against the full product path.
            using (var wmiSearcher = new ManagementObjectSearcher(new WqlObjectQuery(string.Format(WQL_GET_PROCESS, thisSessionId))))
            {
                // プロセス情報配列を生成する(Actionメソッドの為)
                foreach (string exePath in wmiSearcher.Get().Cast<ManagementObject>().Select(o => o[STR_EXE_PATH]).ToList())
                {
                    if (exePath != null && exePath.Equals(fullPath, StringComparison.OrdinalIgnoreCase))
                    {
                        isKaikeiProcess = true;
                        break;
                    }
                }
            }

            if (isKaikeiProcess)
            {
                //会計DTが起動中
                if (!processCheckOnly)
                {
                    proccessName = System.IO.Path.GetFileNameWithoutExtension(fullPath);
                    // The message goes to the main window of the first process found with the
                    // product's file name; only a return value of 1 counts as acceptance.
                    IntPtr resultPtr = Win32.SendMessage(System.Diagnostics.Process.GetProcessesByName(proccessName)[0].MainWindowHandle, Win32.COM_TO_KAIKEI, IntPtr.Zero, IntPtr.Zero);

                    if (resultPtr == new IntPtr(1))
                    {
                        result = true;
                    }
                }
            }
            else
            {
                //会計DTが起動していない
                result = true;
            }

            return result;
        }

        /// <summary>
        /// YmStartupUIの起動判定
        /// </summary>
        /// <returns>true:起動 false:起動していない</returns>
        public static bool CheckYmStartupUiState()
        {
            // True when an exact, case-insensitive match of the YmStartupUI.exe path runs in the
            // caller's session, false otherwise.
            bool result = false;
            bool isYmStartupUi = false;

            // The file name is appended with no separator, so the configured startup path is
            // expected to end with a backslash; instance must already exist.
            string ymStartupPath = instance.GetYmStartupFullPath() + @"YmStartupUI.exe";
            // WMIからプロセス情報を取得する
            int thisSessionId = System.Diagnostics.Process.GetCurrentProcess().SessionId;
            // Same session-scoped WMI scan as CheckDtState; rows whose path is null are ignored.
            using (var wmiSearcher = new ManagementObjectSearcher(new WqlObjectQuery(string.Format(WQL_GET_PROCESS, thisSessionId))))
            {
                // プロセス情報配列を生成する(Actionメソッドの為)
                foreach (string exePath in wmiSearcher.Get().Cast<ManagementObject>().Select(o => o[STR_EXE_PATH]).ToList())
                {
                    if (exePath != null && exePath.Equals(ymStartupPath, StringComparison.OrdinalIgnoreCase))
                    {
                        isYmStartupUi = true;
                        break;
                    }
                }
            }

            if (isYmStartupUi)
            {
                //YmStartupUiが起動中
                result = true;
            }
            else
            {
                //YmStartupUiが起動していない
                result = false;
            }

            return result;
        }

        /// <summary>
        /// YmStartupUIのパスを取得して返却する
        /// </summary>
        /// <returns></returns>
        public string GetYmStartupFullPath()
        {
            Obtato.MessageCenter.Client.Model.CommonModuleData printModuleData = new Obtato.MessageCenter.Client.Model.CommonModuleData();

            // Reads the startup path from a freshly created CommonModuleData object on every call;
            // nothing is cached here.
            return printModuleData.YmStartupInfo.StartupPath;
        }

        /// <summary>
        /// キャッシュ更新
        /// </summary>
        /// <param name="paramResData">呼び出し元の電文</param>
        /// <param name="resBuffer">結合ストリーム</param>
        /// <param name="loginInfo">ログイン情報</param>
        public static void UpdateCacheFile(ResponseStream paramResData, Stream resBuffer, LoginInfo loginInfo)
        {
            // Rebuilds the cache for one exclusive key from a combined stream laid out as
            // GetStreamInfo writes it. It clears or creates the cache folder, splits the stream
            // into temporary zip files, unzips each, and moves the single file inside to {key}.KDO
            // or {key}.DAT.
            string cacheFolderPath;

            try
            {
                // Any failure building the path, or a key that resolves outside the user's Cache
                // folder (for example one containing ..), is reported as 83031.
                cacheFolderPath = GetCacheFolderPath(loginInfo.UserId, paramResData.ExclusiveKey);
                if (!IsInsideFolder(cacheFolderPath, GetUserFolderPath(loginInfo.UserId) + @"Cache\"))
                {
                    throw new OLRenkeiClientException(83031);
                }
            }
            catch (Exception ex)
            {
                throw new OLRenkeiClientException(83031, ex);
            }

            // Existing cache files are cleared first, read-only flags included, so no file from an
            // earlier key version remains.
            if (System.IO.Directory.Exists(cacheFolderPath) == true)
            {
                try
                {
                    foreach (string filePath in System.IO.Directory.GetFiles(cacheFolderPath))
                    {
                        System.IO.File.SetAttributes(filePath, FileAttributes.Normal);
                        System.IO.File.Delete(filePath);
                    }
                }
                catch (Exception ex)
                {
                    throw new OLRenkeiClientException(83032, ex);
                }
            }
            else
            {
                try
                {
                    // A missing folder is created; failure here and when creating the work folder
                    // both surface as 83033.
                    System.IO.Directory.CreateDirectory(cacheFolderPath);
                }
                catch (Exception ex)
                {
                    throw new OLRenkeiClientException(83033, ex);
                }
            }

            // 一時作業用のディレクトリ
            string workDir = System.IO.Path.GetTempPath() + @"CC\";

            // 一時ファイル名
            string[] fileName = new string[] { System.IO.Path.GetRandomFileName(), System.IO.Path.GetRandomFileName() };

            // 一時作業用のディレクトリを生成する
            try
            {
                // This work folder is the shared %TEMP%\CC\ itself, not a random subfolder, and
                // the whole folder is deleted at the end.
                Directory.CreateDirectory(workDir);
            }
            catch (Exception ex)
            {
                throw new OLRenkeiClientException(83033, ex);
            }

            // 結合ストリームに含まれるストリームを取得する
            try
            {
                // Parts are read one after another from resBuffer's current position, so the
                // caller must place the stream at the start of the first part, for example with
                // SeekStreamBegin.
                for (int i = 0; i < paramResData.StreamInfo.Count; i++)
                {
                    // Zero-size parts use no bytes of the stream and create no temporary file,
                    // which keeps later parts aligned.
                    if (paramResData.StreamInfo[i].FileSize == 0)
                    {
                        // 0バイトの場合はスルー(KDO異動なしの場合)
                    }
                    else
                    {
                        // fileName and ext_list each hold two entries, so part 0 is the KDO data
                        // and part 1 the DAT data.
                        using (FileStream fileStream = System.IO.File.Create(workDir + fileName[i]))
                        {
                            int bytes = Obtato.MessageCenter.Client.OLRenkei.Common.CONSTANT.BUFFER_SIZE;
                            long cnt = 0;
                            byte[] buffer = new byte[bytes];
                            // Reads at most BUFFER_SIZE bytes at a time, stopping exactly at the
                            // part's recorded size; for example a size of 1,500,000 is read as
                            // 1,024,000 then 476,000.
                            bytes = (paramResData.StreamInfo[i].FileSize - cnt > bytes) ? bytes : (int)(paramResData.StreamInfo[i].FileSize - cnt);

                            while (bytes > 0)
                            {
                                var readBytes = resBuffer.Read(buffer, 0, bytes);
                                // A read returning 0 before the size is reached means the stream
                                // ended early; this and any other failure in the loop becomes
                                // 83051 after the work folder is removed.
                                if (readBytes != 0)
                                {
                                    fileStream.Write(buffer, 0, readBytes);
                                    cnt += readBytes;
                                }
                                else
                                {
                                    // 読込データが無い場合はストリームが途中で終了している
                                    throw new OLRenkeiClientException(83051);
                                }

                                bytes = (paramResData.StreamInfo[i].FileSize - cnt > bytes) ? bytes : (int)(paramResData.StreamInfo[i].FileSize - cnt);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DeleteWorkDir(workDir);
                throw new OLRenkeiClientException(83051, ex);
            }


            string[] ext_list = new string[] { CONSTANT.EXT_KDO, CONSTANT.EXT_DAT };

            // zip を解凍してキャッシュフォルダに移動する
            try
            {
                // Walks the parts again in the same order, skipping zero-size ones as the first
                // pass did.
                for (int i = 0; i < paramResData.StreamInfo.Count; i++)
                {
                    if (paramResData.StreamInfo[i].FileSize == 0)
                    {
                        // 0バイトの場合はスルー(KDO異動なしの場合)
                        continue;
                    }

                    var extractFolder = workDir + Path.GetRandomFileName();
                    Directory.CreateDirectory(extractFolder);

                    // ExtractZip refuses archives whose entries would land outside extractFolder.
                    ExtractZip(workDir + fileName[i], extractFolder);

                    // 単一ファイルが前提
                    string destFilePath = cacheFolderPath + GetCacheFileName(paramResData.ExclusiveKey, ext_list[i]);
                    // Guards against a key that resolves the file name outside the cache folder;
                    // the 83031 thrown here passes through the catch below unchanged.
                    if (!IsInsideFolder(destFilePath, cacheFolderPath))
                    {
                        throw new OLRenkeiClientException(83031);
                    }
                    // Only the first extracted file is moved; a File.Move error also passes
                    // through unchanged after the work folder is removed.
                    File.Move(Directory.GetFiles(extractFolder).First(), destFilePath);
                }
            }
            catch
            {
                DeleteWorkDir(workDir);
                throw;
            }

            // テンポラリ削除
            try
            {
                // Failure to remove the work folder is reported as 83032 even though the cache
                // itself is already complete.
                Directory.Delete(workDir, true);
            }
            catch (Exception ex)
            {
                throw new OLRenkeiClientException(83032, ex);
            }
        }

        /// <summary>
        /// 排他情報更新処理
        /// </summary>
        /// <param name="paramResData">呼び出し元の電文</param>
        /// <param name="loginInfo">ログイン情報</param>
        /// <param name="serviceContractId">サービス契約ＩＤ</param>
        public static void UpdateConfigFileExclusiveInfo(ResponseStream paramResData, LoginInfo loginInfo, string serviceContractId)
        {
            // The config is opened under the hashed user id, and changes are saved only by Commit
            // before End; the using block disposes it either way.
            using (var configFileInfo = new ConfigFileInfo(EncodeString(loginInfo.UserId)))
            {
                configFileInfo.Begin();

                // Records the key, its generation time and the expected KDO path in the cache.
                // ExclusiveDateTime is read with .Value, so a missing time throws before anything
                // is added.
                var newConfigFileData = new ConfigFileData()
                {
                    ServiceContractId = serviceContractId,
                    ExclusiveInfo = new ExclusiveInfo()
                    {
                        Exclusivekey = paramResData.ExclusiveKey,
                        GenerationDateTime = paramResData.OLYDData.ExclusiveDateTime.Value
                    },
                    FilePath = Common.GetCacheFolderPath(loginInfo.UserId, paramResData.ExclusiveKey) + Common.GetCacheFileName(paramResData.ExclusiveKey, CONSTANT.EXT_KDO)
                };

                configFileInfo.AddData(newConfigFileData);

                configFileInfo.Commit();
                configFileInfo.End();
            }
        }

        /// <summary>
        /// 仕訳ファイルキャッシュ更新処理
        /// </summary>
        /// <param name="loginInfo">ログイン情報</param>
        /// <param name="serviceContractId">サービス契約ＩＤ</param>
        public static void UpdateConfigFileImportInfo(LoginInfo loginInfo, string serviceContractId)
        {
            // Starts an import entry for the contract. WatchImport later polls this same entry.
            using (var configFileInfo = new ConfigFileInfo(EncodeString(loginInfo.UserId)))
            {
                configFileInfo.Begin();

                // NoticeDateTime starts as null. WatchImport's first lastNotice is also null, so
                // an unchanged null notice is not counted as progress.
                var importInfo = new ImportInfo()
                {
                    RequestDateTime = GetCurrentDateTimeOfJapan(),
                    NoticeDateTime = null,
                    ProcessingState = (int)Common.ENUMERATED.IMPORT_STATE.EXECUTTING
                };

                configFileInfo.AddImportInfo(serviceContractId, importInfo);

                configFileInfo.Commit();
                configFileInfo.End();
            }
        }

        /// <summary>
        /// 仕訳インポートデータ監視（インポート実行要求後に呼び出し）
        /// </summary>
        /// <param name="loginInfo">ログイン情報</param>
        /// <param name="serviceContractId">サービス契約ＩＤ</param>
        public static bool WatchImport(LoginInfo loginInfo, string serviceContractId)
        {
            //監視時間
            long importWatchTime = DateTime.Now.Ticks + (Common.CONSTANT.IMPORT_WATCH_TIME * Common.CONSTANT.IMPORT_WATCH_CONVERT);
            //最終ステータスNULL（初期値）
            DateTime? lastNotice = null;

            //インポート監視時間オーバーまでループ
            while (importWatchTime > DateTime.Now.Ticks)
            {
                //インポート監視間隔
                System.Threading.Thread.Sleep(Common.CONSTANT.IMPORT_WAIT_TIME * 1000);

                // 情報ファイルチェック
                ConfigFileData configFileData = null;
                // The config is reopened on every poll and closed with End without Commit, so it
                // is read only and picks up changes written by other processes.
                using (var configFileInfo = new ConfigFileInfo(EncodeString(loginInfo.UserId)))
                {
                    configFileInfo.Begin();

                    //コンフィグファイル情報取得
                    configFileData = configFileInfo.GetData(serviceContractId);

                    configFileInfo.End();
                }

                // チェック
                if (configFileData == null)
                {
                    // A missing entry for the contract ends the watch at once with 83013.
                    throw new OLRenkeiClientException(83013);
                }
                else
                {
                    // False means no state to act on (no import info, or a running state with an
                    // unchanged notice time), so the loop keeps waiting toward the current
                    // deadline.
                    if (CheckImportState(configFileData, ref lastNotice))
                    {
                        switch (configFileData.ImportInfo.ProcessingState)
                        {
                            // A new notice time while running pushes the deadline to 600 s from
                            // now (600 × 10,000,000 ticks), so a long import never times out while
                            // it keeps reporting.
                            case (int)Common.ENUMERATED.IMPORT_STATE.EXECUTTING:
                                //実行中
                                //監視時間初期化
                                importWatchTime = DateTime.Now.Ticks + (CONSTANT.IMPORT_WATCH_TIME * CONSTANT.IMPORT_WATCH_CONVERT);
                                break;
                            // Completion removes the import entry before returning true; no path
                            // returns false, because every other ending throws.
                            case (int)Common.ENUMERATED.IMPORT_STATE.COMPLETE:
                                //完了
                                Common.DeleteImportCompletedData(configFileData.ServiceContractId, loginInfo);
                                //処理終了
                                return true;
                            // ERROR, NO_REPLY and KAIKE_DT_OPEN all end the watch with 83502.
                            default:
                                //上記以外の状態
                                throw new OLRenkeiClientException(83502);
                        }
                    }
                }
            }

            //インポート監視時間オーバー
            throw new OLRenkeiClientException(83501);
        }

        /// <summary>
        /// インポート状態チェック
        /// </summary>
        /// <param name="configFileData">コンフィグファイル情報</param>
        /// <param name="lastNotice">前回最終ステータス取得時刻</param>
        /// <returns>true:ステータス評価反映、false:ステータス未評価</returns>
        public static bool CheckImportState(ConfigFileData configFileData, ref DateTime? lastNotice)
        {
            // A null entry or an entry without import info is reported as not evaluated.
            if (configFileData != null && configFileData.ImportInfo != null)
            {
                // 実行中の場合、前回と同じ通知時刻なら未評価とする
                if (configFileData.ImportInfo.ProcessingState == (int)Common.ENUMERATED.IMPORT_STATE.EXECUTTING)
                {
                    // Running state with a notice time equal to the previous one, both null
                    // included, returns false. For example notices null, 10:00, 10:00 give false,
                    // true, false.
                    var currentNotice = configFileData.ImportInfo.NoticeDateTime;

                    //同一処理
                    if (currentNotice == lastNotice)
                    {
                        return false;
                    }
                    // Passed by ref so the caller's loop remembers the last notice across polls.
                    lastNotice = currentNotice;
                }
                
                // Any state other than running counts as evaluated at once, whatever its notice
                // time.
                return true;
            }

            return false;
        }

        /// <summary>
        /// 仕訳インポート処理取込完了データの削除
        /// </summary>
        /// <param name="serviceContractId">サービス契約ＩＤ</param>
        /// <param name="loginInfo">ログイン情報</param>
        public static void DeleteImportCompletedData(string serviceContractId, LoginInfo loginInfo)
        {
            // Removes only the contract's import info; the exclusive-lock entry added by the other
            // update methods is left alone.
            using (var configFileInfo = new ConfigFileInfo(EncodeString(loginInfo.UserId)))
            {
                configFileInfo.Begin();

                configFileInfo.DeleteImportInfo(serviceContractId);

                configFileInfo.Commit();
                configFileInfo.End();
            }

        }

        /// <summary>
        /// クラウド会計存在チェック
        /// </summary>
        /// <returns></returns>
        public bool IsKaikeiProductActivated()
        {
            // Reads the flag through the instance field, so it stays false until
            // KaikeiAeCheckInitialize has run, for example through GetKaikeiAeFullPath.
            return instance.IsKaikeiAeActivate;
        }

        /// <summary>
        /// マイポータルのバージョンを取得する
        /// </summary>
        /// <returns></returns>
        public static string GetMpVersion()
        {
            // Uses the assembly version of this code's assembly rather than the file version,
            // keeping major, minor and build.
            var appVer = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;

            return string.Format("{0}.{1}.{2}", appVer.Major, appVer.Minor, appVer.Build);
        }

        /// <summary>
        /// 仕訳インポートのスキップ時にマイポータル起動情報を更新する
        /// </summary>
        /// <param name="paramResData">呼び出し元の電文</param>
        /// <param name="loginInfo">ログイン情報</param>
        /// <param name="serviceContractId">サービス契約ＩＤ</param>
        public static void UpdateConfigFileKaikeiDtOpen(ResponseStream paramResData, LoginInfo loginInfo, string serviceContractId)
        {
            // Records the same lock entry as UpdateConfigFileExclusiveInfo together with an import
            // entry in the KAIKE_DT_OPEN state, saved in one Commit.
            using (var configFileInfo = new ConfigFileInfo(EncodeString(loginInfo.UserId)))
            {
                configFileInfo.Begin();

                var newConfigFileData = new ConfigFileData()
                {
                    ServiceContractId = serviceContractId,
                    ExclusiveInfo = new ExclusiveInfo()
                    {
                        Exclusivekey = paramResData.ExclusiveKey,
                        GenerationDateTime = paramResData.OLYDData.ExclusiveDateTime.Value
                    },
                    FilePath = Common.GetCacheFolderPath(loginInfo.UserId, paramResData.ExclusiveKey) + Common.GetCacheFileName(paramResData.ExclusiveKey, CONSTANT.EXT_KDO)
                };

                // Only ProcessingState is set, so the request and notice times keep their default
                // values.
                var newimportInfo = new ImportInfo()
                {
                    ProcessingState = (int)ENUMERATED.IMPORT_STATE.KAIKE_DT_OPEN
                };

                configFileInfo.AddData(newConfigFileData);
                configFileInfo.AddImportInfo(serviceContractId, newimportInfo);

                configFileInfo.Commit();
                configFileInfo.End();
            }
        }

        /// <summary>
        /// 仕訳ファイルキャッシュ更新処理（上書き）
        /// </summary>
        /// <param name="loginInfo">ログイン情報</param>
        /// <param name="serviceContractId">サービス契約ＩＤ</param>
        public static void UpdateConfigFileImportInfoNotAddImportInfo(LoginInfo loginInfo, string serviceContractId)
        {
            // Resets an existing import entry to running in place instead of adding one.
            using (var configFileInfo = new ConfigFileInfo(EncodeString(loginInfo.UserId)))
            {
                configFileInfo.Begin();

                //既存の取込情報を上書きする
                var configData = configFileInfo.GetData(serviceContractId);

                // GetData must return an entry whose ImportInfo exists, otherwise this throws
                // before Commit and nothing is saved.
                configData.ImportInfo.RequestDateTime = GetCurrentDateTimeOfJapan();
                configData.ImportInfo.NoticeDateTime = null;
                configData.ImportInfo.ProcessingState = (int)Common.ENUMERATED.IMPORT_STATE.EXECUTTING;
                
                configFileInfo.Commit();
                configFileInfo.End();
            }
        }
        #endregion

        #region "Util"
        /// <summary>
        /// DataContractシリアライズ
        /// 
        /// Config ファイルの出力に使用
        /// 
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="data"></param>
        /// <returns></returns>
        public static string Serialize<T>(T data)
        {
            string result = String.Empty;

            using (MemoryStream ms = new MemoryStream())
            {
                // DataContract serialization, the counterpart of Deserialize; the bytes are
                // decoded as UTF-8 into a string.
                DataContractSerializer ser = new DataContractSerializer(typeof(T));

                ser.WriteObject(ms, data);
                result = System.Text.Encoding.UTF8.GetString(ms.ToArray());
            }

            return result;
        }

        /// <summary>
        /// XMLシリアライズ
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="data"></param>
        /// <returns></returns>
        public static string XmlSerialize<T>(T data)
        {
            string result = String.Empty;

            using (MemoryStream ms = new MemoryStream())
            {
                // XmlSerializer output, for data read back with XmlDeserialize rather than with
                // the DataContract-based Deserialize.
                XmlSerializer ser = new XmlSerializer(typeof(T));

                ser.Serialize(ms, data);
                result = System.Text.Encoding.UTF8.GetString(ms.ToArray());
            }

            return result;
        }

        /// <summary>
        /// DataContractデシリアライズ
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="data"></param>
        /// <returns></returns>
        public static T Deserialize<T>(string data)
        {
            T result;

            using (MemoryStream ms = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(data)))
            {
                // Expects XML in the DataContract format, as written by Serialize; this is how
                // SerchEncodeUserId reads each config file.
                DataContractSerializer ser = new DataContractSerializer(typeof(T));
                result = (T)ser.ReadObject(ms);
            }

            return result;
        }

        /// <summary>
        /// JSONデシリアライズ
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="data"></param>
        /// <returns></returns>
        public static T JsonDeserialize<T>(string data)
        {
            T result;

            using (MemoryStream ms = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(data)))
            {
                // Parses JSON with the DataContract JSON serializer, so the target type's data
                // contract attributes decide the member names.
                var ser = new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(T));
                result = (T)ser.ReadObject(ms);
            }

            return result;
        }

        /// <summary>
        /// XMLデシリアライズ
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="data"></param>
        /// <returns></returns>
        public static T XmlDeserialize<T>(string data)
        {
            T result;

            using (MemoryStream ms = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(data)))
            {
                // Input is encoded to UTF-8 bytes before parsing.
                XmlSerializer ser = new XmlSerializer(typeof(T));
                result = (T)ser.Deserialize(ms);
            }

            return result;
        }

        /// <summary>
        /// コンフィグファイルパス取得
        /// </summary>
        /// <param name="userId">ユーザーID</param>
        /// <returns>コンフィグファイルパス取得</returns>
        public static string GetConfigFilePath(string userId)
        {
            // For example %AppData%\Obtato\CC\<64-hex hash>\ExclusionInfo.xml.
            return GetUserFolderPath(userId) + CONSTANT.CONFIG_FILE_NAME;
        }

        /// <summary>
        /// キャッシュフォルダパス取得
        /// </summary>
        /// <param name="userId">ユーザーID</param>
        /// <param name="exclusiveKey">排他キー</param>
        /// <returns>キャッシュフォルダパス取得</returns>
        public static string GetCacheFolderPath(string userId, string exclusiveKey)
        {
            // The key is wrapped in braces and the path ends with a backslash, for example
            // ...\<hash>\Cache\{K1}\; callers append the file name directly.
            return GetUserFolderPath(userId) + @"Cache\" + SetBracket(exclusiveKey) + @"\";
        }

        /// <summary>
        /// キャッシュファイル名取得
        /// </summary>
        /// <param name="exclusiveKey">排他キー</param>
        /// <param name="ext">拡張子</param>
        /// <returns>キャッシュファイル名取得</returns>
        public static string GetCacheFileName(string exclusiveKey, string ext)
        {
            // For example key K1 with ".KDO" gives "{K1}.KDO".
            return SetBracket(exclusiveKey) + ext;
        }


        /// <summary>
        /// ユーザーフォルダパス取得
        /// </summary>
        /// <param name="userId">ユーザーID</param>
        /// <returns>ユーザーフォルダパス取得</returns>
        public static string GetUserFolderPath(string userId)
        {
            // The user id is hashed with EncodeString and the result always ends with a backslash,
            // so names can be appended directly.
            return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\Obtato\CC\" + EncodeString(userId) + @"\";
        }

        /// <summary>
        /// コンフィグフォルダパス取得
        /// </summary>
        /// <returns>コンフィグフォルダパス取得</returns>
        public static string GetUserFolderPath()
        {
            // Root that holds one folder per hashed user id; SerchEncodeUserId lists its direct
            // subfolders.
            return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\Obtato\CC\";
        }

        /// <summary>
        /// 日本時間 現在時刻取得
        /// </summary>
        /// <returns>日本時間 現在時刻</returns>
        public static DateTime GetCurrentDateTimeOfJapan()
        {
            // Converts from UTC to the Windows zone "Tokyo Standard Time", so the result is the
            // same whatever the machine's own zone; for example 00:30 UTC gives 09:30.
            var zone = TimeZoneInfo.FindSystemTimeZoneById("Tokyo Standard Time");
            return TimeZoneInfo.ConvertTimeFromUtc(DateTime.Now.ToUniversalTime(), zone);
        }

        /// <summary>
        /// 会計DT起動
        /// </summary>
        public static void OpenKaikeiDT(int mode, string userId, string exclusiveKey)
        {
            ProcessStartInfo psInfo = new ProcessStartInfo();
            // Reads the instance field directly, so the singleton must exist; the path comes from
            // the product scan.
            psInfo.FileName = instance.GetKaikeiAeFullPath();

            string kdo;
            string sabun = "";
            string renkeiMode;

            // The mode is compared against the EXE_MODE values. An unknown value leaves Arguments
            // empty, but the process is still started.
            switch (mode)
            {
                case (int)ENUMERATED.EXE_MODE.START_FIRST:
                    // ファイル指定ではないので最後の\削除
                    kdo = GetCacheFolderPath(userId, exclusiveKey);
                    sabun = GetCacheFolderPath(userId, exclusiveKey) + GetCacheFileName(exclusiveKey, CONSTANT.EXT_DAT);
                    renkeiMode = "OLRenkeiStart";
                    // The first argument is the cache folder without its trailing backslash, for
                    // example "...\Cache\{K1}" /renkeimode "OLRenkeiStart" /exkey "{K1}" /sabun
                    // "...\Cache\{K1}\{K1}.DAT".
                    psInfo.Arguments = string.Format(@"""{0}"" /renkeimode ""{1}"" /exkey ""{2}"" /sabun ""{3}""", kdo.Substring(0, kdo.Length - 1), renkeiMode, SetBracket(exclusiveKey), sabun);
                    break;
                case (int)ENUMERATED.EXE_MODE.START_AGAIN:
                    // Same arguments as the first start, except that the first one names the
                    // cached KDO file instead of the folder.
                    kdo = GetCacheFolderPath(userId, exclusiveKey) + GetCacheFileName(exclusiveKey, CONSTANT.EXT_KDO);
                    sabun = GetCacheFolderPath(userId, exclusiveKey) + GetCacheFileName(exclusiveKey, CONSTANT.EXT_DAT);
                    renkeiMode = "OLRenkeiStart";
                    psInfo.Arguments = string.Format(@"""{0}"" /renkeimode ""{1}"" /exkey ""{2}"" /sabun ""{3}""", kdo, renkeiMode, SetBracket(exclusiveKey), sabun);
                    break;
                case (int)ENUMERATED.EXE_MODE.RESUME_EDIT:
                    kdo = GetCacheFolderPath(userId, exclusiveKey) + GetCacheFileName(exclusiveKey, CONSTANT.EXT_KDO);
                    sabun = "";
                    renkeiMode = "OLRenkeiRestart";
                    // Restart mode passes only the KDO file and key, with no /sabun argument.
                    psInfo.Arguments = string.Format(@"""{0}"" /renkeimode ""{1}"" /exkey ""{2}""", kdo, renkeiMode, SetBracket(exclusiveKey));
                    break;
                default:
                    break;
            }

            // Started without waiting, so this returns as soon as the process has launched.
            Process.Start(psInfo);
        }

        /// <summary>
        /// ファイル圧縮
        /// </summary>
        /// <param name="filePath">圧縮対象ファイルパス</param>
        /// <param name="stream">書き込み先ストリーム</param>
        public static void CreateZip(string filePath, Stream stream)
        {
            // Same settings as CreateZipFromDirectory: Shift_JIS names, Zip64 only when needed,
            // single-threaded deflate.
            using (var zipFile = new ZipFile(Encoding.GetEncoding("shift_jis")))
            {
                zipFile.UseZip64WhenSaving = Zip64Option.AsNecessary;
                zipFile.ParallelDeflateThreshold = -1;

                // The empty archive folder stores the file at the root under its own name, so the
                // receiver's unzip yields one top-level file.
                zipFile.AddFile(filePath, "");

                zipFile.Save(stream);
            }
        }

        /// <summary>
        /// ファイル解凍
        /// </summary>
        /// <param name="zipName">解凍対象ファイルパス</param>
        /// <param name="folderName">解凍先ディレクトリパス</param>
        public static void ExtractZip(string zipName, string folderName)
        {
            string fileName = zipName;
            var options = new ReadOptions();
            options.Encoding = Encoding.GetEncoding("shift_jis");
            // Entry names are read as Shift_JIS to match how CreateZip wrote them.
            using (ZipFile zip = Ionic.Zip.ZipFile.Read(fileName, options))
            {
                // Every entry is checked before anything is written, so an archive with one entry
                // escaping the folder (such as ..\x) extracts nothing and throws 83051.
                foreach (ZipEntry entry in zip)
                {
                    if (!IsInsideFolder(Path.Combine(folderName, entry.FileName), folderName))
                    {
                        throw new OLRenkeiClientException(83051);
                    }
                }
                // ExtractAll runs only after all entries passed the check.
                zip.ExtractAll(folderName);
            }
        }

        /// <summary>
        /// パスが指定フォルダ配下にあるか判定する
        /// </summary>
        /// <param name="path">判定対象パス</param>
        /// <param name="baseFolder">基準フォルダ</param>
        /// <returns>true:配下にある false:配下にない</returns>
        private static bool IsInsideFolder(string path, string baseFolder)
        {
            // Both paths are normalised with GetFullPath, so .. segments are resolved before
            // comparing.
            string fullBase = Path.GetFullPath(baseFolder);
            // The trailing separator stops a sibling such as C:\base2 from matching the base
            // C:\base.
            if (!fullBase.EndsWith(@"\"))
            {
                fullBase += @"\";
            }
            string fullPath = Path.GetFullPath(path);
            // The comparison ignores case, matching Windows paths; the base folder itself without
            // a trailing name still counts, since it then begins with fullBase.
            return fullPath.StartsWith(fullBase, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// 一時作業用ディレクトリを削除する（削除失敗は無視する）
        /// </summary>
        /// <param name="workDir">一時作業用ディレクトリ</param>
        private static void DeleteWorkDir(string workDir)
        {
            // Used on error paths; swallowing the delete failure keeps the original exception as
            // the one reported.
            try
            {
                if (Directory.Exists(workDir))
                {
                    Directory.Delete(workDir, true);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// ストリーム開始位置にシーク
        /// </summary>
        /// <param name="tgtStrean">操作対象ストリーム</param>
        /// <returns></returns>
        public static void SeekStreamBegin(Stream tgtStrean)
        {
            // Sets the position to the start, so a stream that was just written can be read from
            // its first byte.
            tgtStrean.Seek(0, SeekOrigin.Begin);
        }

        /// <summary>
        /// キー文字列を中括弧で囲む
        /// </summary>
        /// <param name="key">キー文字列</param>
        /// <returns>中括弧つきキー文字列</returns>
        public static string SetBracket(string key)
        {
            // Null is returned unchanged; any other value gets braces even if it already has them,
            // for example "K1" gives "{K1}".
            if (key == null)
            {
                return key;
            }
            return "{" + key + "}";
        }

        /// <summary>
        /// 中括弧を取り除く
        /// </summary>
        /// <param name="key">キー文字列</param>
        /// <returns>中括弧を除いたキー文字列</returns>
        public static string GetContentsKey(string key)
        {
            // Strings shorter than 3 characters, such as "{}", are returned as they are.
            if (key == null || key.Length < 3)
            {
                return key;
            }
            // Strips one pair of braces only when both ends have them, for example "{K1}" gives
            // "K1" and "{K1" is returned unchanged.
            if (key.StartsWith("{") && key.EndsWith("}"))
                return key.Substring(1, key.Length - 2);
            else
                return key;

        }

        /// <summary>
        /// ファイル対応不可の記号変換
        /// </summary>
        /// <param name="fileName">チェック対象ファイル名</param>
        /// <returns>変換後ファイル名</returns>
        public static string GetFileNameForSave(string fileName)
        {
            // Null and empty names are returned unchanged.
            if (fileName == null || fileName.Length == 0)
            {
                return fileName;
            }

            // The two arrays are matched by index; each character that Windows forbids in file
            // names maps to the full-width character at the same position.
            char[] halfWidthMarks = new char[9] { '\\', '/', ':', '*', '?', '"', '<', '>', '|' };
            char[] fullWidthMarks = new char[9] { '￥', '／', '：', '＊', '？', '“', '＜', '＞', '｜' };

            // For example "a/b:c" becomes "a／b：c"; every occurrence of a mark is replaced, not
            // just the first.
            for (int i = 0; i < halfWidthMarks.Length; i++)
            {
                if (fileName.Contains(halfWidthMarks[i]))
                    fileName = fileName.Replace(halfWidthMarks[i], fullWidthMarks[i]);
            }

            return fileName;
        }

        #endregion
    }
}
