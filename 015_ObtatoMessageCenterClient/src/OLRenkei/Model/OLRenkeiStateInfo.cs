/*
 * Keeps a single per-user MyPortal status integer in an XML file under the user folder. The file
 * is read fresh on every query and overwritten on every save. Construction only builds the path.
 * IsMyportalStateError calls GetStateInfo, which runs ReadFile to replace _stateFileRoot from disk
 * before returning its StateInfo. SaveFile builds a new root from the given state, and Commit
 * writes that root whole, so nothing from the previous file is kept. File access failures are
 * wrapped in OLRenkeiClientException, while XML that cannot be parsed becomes the ERROR state
 * instead of an exception.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using Obtato.MessageCenter.Common;

namespace Obtato.MessageCenter.Client.OLRenkei.Model
{
    /// <summary>
    /// マイポータル情報をファイルへ読書きするクラス
    /// </summary>
    public class OLRenkeiStateInfo
    {
        // ファイル情報
        private string _stateFilePath;

        // ファイル内容
        private OLRenkeiStateFileRoot _stateFileRoot;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="userFolder">ユーザID表現文字列</param>
        public OLRenkeiStateInfo(string userFolder)
        {
            // ファイルパスを作成
            this._stateFilePath = GetFilePath(userFolder);
        }

        /// <summary>
        /// 状況ファイルのパス
        /// </summary>
        /// <param name="userFolder">ユーザID表現文字列</param>
        /// <returns>状況ファイルのパス</returns>
        private static string GetFilePath(string userFolder)
        {
            // Plain string concatenation: no separator is inserted between the base path and
            // userFolder, and the file name is always OLRenkeiState.xml.
            return Common.GetUserFolderPath() + userFolder + "\\OLRenkeiState.xml";
        }

        /// <summary>
        /// 状況情報を取得する
        /// </summary>
        /// <returns>状況情報</returns>
        private StateInfo GetStateInfo()
        {
            // Re-reads the file on every call, so the returned StateInfo reflects the disk at that
            // moment rather than any earlier SaveFile made through this instance.
            this.ReadFile();
            return _stateFileRoot.StateInfo;
        }

        /// <summary>
        /// 状況情報をファイルから読み込む
        /// </summary>
        private void ReadFile()
        {
            // The outer catch only sees I/O failures such as opening or reading the file; parse
            // errors are handled by the inner try and never reach it.
            try
            {
                // Three outcomes: no file yields a SUCCESS root, a file that fails to deserialize
                // yields an ERROR root, and a valid file yields its stored status.
                if (File.Exists(_stateFilePath))
                {
                    string xml = string.Empty;

                    using (StreamReader sr = new StreamReader(_stateFilePath, Encoding.GetEncoding("UTF-8")))
                    {
                        xml = sr.ReadToEnd();
                    }
                    try
                    {
                        _stateFileRoot = Common.Deserialize<OLRenkeiStateFileRoot>(xml);
                    }
                    catch (Exception)
                    {
                        // Unparsable content is reported as the ERROR state instead of throwing;
                        // the file itself stays as it is until the next SaveFile overwrites it.
                        _stateFileRoot = GetRootValue(Common.ENUMERATED.MYPORTAL_STATE.ERROR);
                    }
                }
                else
                {
                    // A missing file, for example before the first SaveFile or after DeleteFile,
                    // is read as SUCCESS.
                    _stateFileRoot = GetRootValue(Common.ENUMERATED.MYPORTAL_STATE.SUCCESS);
                }
            }
            catch (Exception ex)
            {
                // 例外発生時エラー（状況ファイルオープンエラー）
                throw new OLRenkeiClientException(83062, ex);
            }
        }

        /// <summary>
        /// マイポータルの状態情報から標準オブジェクトを作成
        /// </summary>
        /// <param name="status">マイポータルの状態情報</param>
        /// <returns>標準オブジェクト取得</returns>
        private OLRenkeiStateFileRoot GetRootValue(Common.ENUMERATED.MYPORTAL_STATE status)
        {
            // Builds a fresh root holding only the given status; the StateInfo made by the root's
            // constructor is replaced right after.
            OLRenkeiStateFileRoot root = new OLRenkeiStateFileRoot();
            root.StateInfo = new StateInfo();
            // Stores the enum's underlying integer, which IsMyportalStateError later compares with
            // zero.
            root.StateInfo.MyportalStatus = (int)status;

            return root;
        }

        /// <summary>
        /// 状況情報をファイルに書き出す
        /// </summary>
        private void Commit()
        {
            // Directory creation, serialization and the write share one catch, so a failure in any
            // of them surfaces as the same OLRenkeiClientException code.
            try
            {
                // フォルダがない場合は作る
                System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(_stateFilePath));

                string xml = Common.Serialize<OLRenkeiStateFileRoot>(this._stateFileRoot);

                // append is false, so the file is truncated and replaced by the full serialized
                // root.
                using (StreamWriter sw = new StreamWriter(_stateFilePath, false, Encoding.GetEncoding("UTF-8")))
                {
                    sw.Write(xml);
                }
            }
            catch (System.Exception ex)
            {
                // 例外発生時エラー（状況ファイルオープンエラー）
                throw new OLRenkeiClientException(83062, ex);
            }
        }

        /// <summary>
        /// <para>マイポータルの状態の保存</para>
        /// </summary>
        /// <param name="status">マイポータルの状態</param>
        public void SaveFile(Common.ENUMERATED.MYPORTAL_STATE status)
        {
            // Discards whatever was last read and keeps only the new status before writing.
            _stateFileRoot = GetRootValue(status);
            this.Commit();
        }

        /// <summary>
        /// <para>マイポータルの状態情報ファイルの削除</para>
        /// </summary>
        /// <param name="userFolder">ユーザID表現文字列</param>
        public static void DeleteFile(string userFolder)
        {
            // Static so the file can be removed without an instance; a missing file is not an
            // error, only a failed delete throws.
            try
            {
                string path = GetFilePath(userFolder);
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
            }
            catch (System.Exception ex)
            {
                // 例外発生時エラー（状況ファイル削除エラー）
                throw new OLRenkeiClientException(83061, ex);
            }
        }

        /// <summary>
        /// マイポータル情報を取得する
        /// </summary>
        /// <returns>true:マイポータルのエラー状態 false:マイポータルのエラー状態ではない</returns>
        public bool IsMyportalStateError()
        {
            // Any stored value other than 0 counts as an error, so the result is true exactly when
            // the MYPORTAL_STATE last saved, or chosen by ReadFile, has a nonzero integer value.
            return this.GetStateInfo().MyportalStatus != (int)Common.ENUMERATED.MYPORTAL_STATE.SUCCESS;
        }
    }

    /// <summary>
    /// マイポータルの状態情報
    /// </summary>
    [DataContract(Namespace = "")]
    public class StateInfo
    {
        public StateInfo()
        {
        }

        /// <summary>
        /// マイポータルの状態情報
        /// </summary>
        [DataMember(Name = "MyportalStatus", Order = 0)]
        public int MyportalStatus { get; set; }
    }

    /// <summary>
    /// <para>マイポータルの状況情報ファイル形式</para>
    /// </summary>
    [DataContract(Name = "Root", Namespace = "")]
    [KnownType(typeof(List<ConfigFileData>))]
    public class OLRenkeiStateFileRoot
    {
        public OLRenkeiStateFileRoot()
        {
            // Ensures a root created directly never serializes a null Data element, which
            // OLRenkeiStateFileRoot marks IsRequired.
            this.StateInfo = new StateInfo();
        }

        /// <summary>
        /// マイポータルの状態
        /// </summary>
        [DataMember(Order = 0, Name = "Data", IsRequired = true)]
        public StateInfo StateInfo { get; set; }
    }
}
