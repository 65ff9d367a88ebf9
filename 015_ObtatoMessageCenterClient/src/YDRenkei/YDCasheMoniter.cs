/*
 * Watches the YD folder tree for created, renamed and changed files and records them in the YDInfo
 * store, linking each one to a file that is already open. StartProcess creates the folder if
 * needed and attaches a FileSystemWatcher. StopProcess detaches and disposes it, and whether the
 * shared _watcher field is null decides whether either method acts. Every watcher event passes
 * CheckIsValidDirectory first and then goes to AddFile, RenameFile or ChangedFile. Each store
 * access opens a new YDInfo and calls Begin, ReadFile and End, with Commit only when a record was
 * changed; Deleted events are not subscribed.
 */
using System;
using System.IO;
using System.Linq;
using Obtato.CommonApp.CCProxy.Communication.DTYD;
using Obtato.CommonApp.CCProxy.Communication.DTYD.Utility;
using Obtato.CommonApp.CCProxy.Communication.DataDef;
using Obtato.MessageCenter.Client.Log;
using Obtato.MessageCenter.Client.OLRenkei;

namespace Obtato.MessageCenter.Client.YDRenkei
{
    /// <summary>
    /// ObtatoDriveキャッシュ監視クラス
    /// </summary>
    public class YDCasheMoniter : IDisposable
    {
        /// <summary>
        /// 状態フラグ
        /// </summary>
        protected bool isStatus;

        /// <summary>
        /// ファイル監視
        /// </summary>
        protected FileSystemWatcher _watcher;

        /// <summary>
        /// 機能コード
        /// </summary>
        private int FuncCode
        {
            get
            {
                return 71000;
            }
        }

        /// <summary>
        /// フォルダ監視中フラグ
        /// </summary>
        public bool IsStatus
        {
            get
            {
                return this.isStatus;
            }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public YDCasheMoniter()
        {
        }

        /// <summary>
        /// obtato Drive フォルダ監視
        /// </summary>
        public void Execute()
        {
            // Execute only forwards to StartProcess, so calling it twice does not add a second
            // watcher.
            this.StartProcess();
        }

        /// <summary>
        /// 終了処理
        /// </summary>
        public void Dispose()
        {
            // StopProcess sets _watcher back to null, so an instance can be started again after
            // Dispose.
            this.StopProcess();
        }

        /// <summary>
        /// 開始処理
        /// </summary>
        public void StartProcess()
        {
            // A non-null _watcher means monitoring is already running, so a repeated start does
            // nothing.
            if (this._watcher != null)
            {
                return;
            }

            // Any failure while building or writing the log line is swallowed, so a logging
            // problem does not stop monitoring from starting.
            try
            {
                var msg = string.Format("{0} {1}", LogWord.GetFuncName(this.FuncCode), "開始");
                Log.Logger.Instance.Info(new MaintenanceCode(this.FuncCode), msg, null);
            }
            catch { }

            // YDフォルダが作成されていない場合は作成する
            Directory.CreateDirectory(YDUtils.GetYDFolderPath());

            // The watcher covers the whole folder tree, and CheckIsValidDirectory later narrows
            // events to files in registered folders.
            _watcher = new FileSystemWatcher(YDUtils.GetYDFolderPath());
            _watcher.EnableRaisingEvents = true;
            _watcher.IncludeSubdirectories = true;

            // Renamed, Created and Changed are the only events handled, and StopProcess must
            // remove each of these handlers again.
            _watcher.Renamed += _watcher_Renamed;
            _watcher.Created += _watcher_Created;
            _watcher.Changed += _watcher_Changed;
            // isStatus tracks whether _watcher exists and is read through IsStatus.
            this.isStatus = true;
        }

        /// <summary>
        /// 停止処理
        /// </summary>
        public void StopProcess()
        {
            // Stopping without a running watcher does nothing, so calling Dispose after
            // StopProcess has no effect.
            if (this._watcher == null)
            {
                return;
            }

            try
            {
                var msg = string.Format("{0} {1}", LogWord.GetFuncName(this.FuncCode), "終了");
                Log.Logger.Instance.Info(new MaintenanceCode(this.FuncCode), msg, null);
            }
            catch { }

            // The handlers are detached before Dispose so they are not left attached to the
            // released watcher, and _watcher is cleared so StartProcess can build a new one.
            this._watcher.Renamed -= _watcher_Renamed;
            this._watcher.Created -= _watcher_Created;
            this._watcher.Changed -= _watcher_Changed;
            this._watcher.Dispose();
            this._watcher = null;
            this.isStatus = false;
        }

        /// <summary>
        /// フォルダ作成時イベントハンドラ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void _watcher_Created(object sender, FileSystemEventArgs e)
        {
            // Exceptions are swallowed so that a failing store read or write does not escape from
            // the watcher's event callback.
            try
            {
                // e.Name is the path relative to the watched YD folder, which the folder lookup
                // expects, and e.FullPath is used for the file system checks.
                if (false == CheckIsValidDirectory(e.FullPath, e.Name))
                {
                    return;
                }
                AddFile(e.Name);
            }
            catch { }
        }

        /// <summary>
        /// フォルダの名前を変更時イベントハンドラ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void _watcher_Renamed(object sender, RenamedEventArgs e)
        {
            try
            {
                // Validity is judged on the new name only. A rename into an invalid name is
                // ignored, and a rename into a valid name is processed even if the old name was
                // not valid.
                if (false == CheckIsValidDirectory(e.FullPath, e.Name))
                {
                    return;
                }
                // OldName and Name are both relative to the YD folder, and RenameFile makes them
                // absolute.
                RenameFile(e.OldName, e.Name);
            }
            catch { }
        }

        /// <summary>
        /// フォルダが変更された時イベントハンドラ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void _watcher_Changed(object sender, FileSystemEventArgs e)
        {
            try
            {
                if (false == CheckIsValidDirectory(e.FullPath, e.Name))
                {
                    return;
                }
                // ChangedFile skips files that are already open for editing and treats every other
                // file as new.
                ChangedFile(e.FullPath, e.Name);
            }
            catch { }
        }

        /// <summary>
        /// ファイル追加処理
        /// </summary>
        /// <param name="filePath"></param>
        private void AddFile(string filePath)
        {
            // Takes a path relative to the YD folder. A create record is written only when the
            // file lies in a registered folder and there is an open file in the same parent
            // directory whose extension maps through OpenExeSettings.IsTarget to an equal,
            // non-null value; the last such open file is used. For example, creating x.tmp next to
            // the open file y.doc links x.tmp to y.doc's RecordID only if IsTarget returns equal
            // results for both extensions.
            var folder = this.GetYDStruct_FolderInfo(filePath, false);
            var fullFilePath = System.IO.Path.Combine(YDUtils.GetYDFolderPath(), filePath);
            // This is null when the parent cannot be determined, and then nothing is recorded.
            var parentFolder = this.GetParentFolderPath(fullFilePath);

            // 新規ファイル対応の為
            if (folder != null && parentFolder != null)
            {
                using (var info = new YDInfo())
                {
                    info.Begin(null);
                    info.ReadFile();

                    // 下書き用の再作成の場合、既存ファイルIDが分かるように
                    var file = info.OpenFiles.LastOrDefault(i =>
                    {
                        // The parent directories are compared as ordinal, case-sensitive strings.
                        var parentFolder2 = this.GetParentFolderPath(i.OpenedFilePath);
                        var ext1 = System.IO.Path.GetExtension(fullFilePath);
                        var ext2 = System.IO.Path.GetExtension(i.OpenedFilePath);
                        // The settings are loaded again for every open file examined, and if
                        // loading fails that candidate is rejected.
                        OpenExeSettings settings = new OpenExeSettings();
                        if (settings.Initialize() == false)
                        {
                            // 設定情報がおかしい場合
                            return false;
                        }
                        var file1 = settings.IsTarget(ext1, "");
                        var file2 = settings.IsTarget(ext2, "");
                        return parentFolder == parentFolder2 &&
                            file1 != null && file2 != null && file1.Equals(file2);
                    });
                    if (file != null)
                    {
                        // Any earlier create record for the same full path is dropped, so the path
                        // ends up with exactly one record, pointing at the newest match.
                        info.CreateFiles.RemoveAll(i => i.CreatedFileName == fullFilePath);

                        // The new record copies the open file's record ID, cache folder ID, cache
                        // folder and user info, which ties the created file to that open file.
                        var item = new YDInfo.CreateFileInfo();
                        item.OpenFileRecordID = file.RecordID;
                        item.CreatedFileName = fullFilePath;
                        item.CacheFolderID = file.CacheFolderID;
                        item.CacheFolder = file.CacheFolder;
                        item.UserInfo = file.UserInfo;
                        info.CreateFiles.Add(item);
                        // Commit is reached only when a record was added, while End runs in both
                        // cases.
                        info.Commit();
                    }

                    info.End();
                }
            }

        }

        /// <summary>
        /// ファイル名を変更した場合の処理
        /// </summary>
        /// <param name="oldFilePath"></param>
        /// <param name="newFilePath"></param>
        private void RenameFile(string oldFilePath, string newFilePath)
        {
            using (var info = new YDInfo())
            {
                // The store is read and End is called at once, so this snapshot only chooses the
                // branch; the helper methods reopen the store to make the actual update.
                info.Begin(null);
                info.ReadFile();
                info.End();

                var fullOldFilePath = System.IO.Path.Combine(YDUtils.GetYDFolderPath(), oldFilePath);
                // Both lookups below compare these full paths ordinally and case-sensitively. A
                // path found in neither list falls through to ChangedFile with the new name, which
                // records it as a new file unless it is already open.
                var fullNewFilePath = System.IO.Path.Combine(YDUtils.GetYDFolderPath(), newFilePath);

                #region 編集ファイル更新
                // 編集ファイルに存在
                if (info.OpenFiles.Any(i => i.OpenedFilePath == fullOldFilePath))
                {
                    // A path found among the open files is renamed there, and the create records
                    // are not checked.
                    this.RenameYDInfo_OpenFile(fullOldFilePath, fullNewFilePath);
                    return;
                }
                #endregion

                #region ファイル作成更新
                // 保存待ちに存在
                if (info.CreateFiles.Any(i => i.CreatedFileName == fullOldFilePath))
                {
                    this.RenameYDInfo_CreateFile(fullOldFilePath, fullNewFilePath);
                    return;
                }
                #endregion

                // それ以外は新規ファイルとする
                this.ChangedFile(fullNewFilePath, newFilePath);
            }
        }

        /// <summary>
        /// 編集ファイルの名前変更処理
        /// </summary>
        /// <param name="oldFullFilePath"></param>
        /// <param name="newFullFilePath"></param>
        private void RenameYDInfo_OpenFile(string oldFullFilePath, string newFullFilePath)
        {
            using (var info = new YDInfo())
            {
                // The store is read again under this method's own Begin, so a record removed since
                // RenameFile's snapshot simply leads to no change.
                info.Begin(null);
                info.ReadFile();

                var openFile = info.OpenFiles.FirstOrDefault(i => i.OpenedFilePath == oldFullFilePath);
                if (openFile != null)
                {
                    // OpenedFileName is derived from the new cache path through YDUtils, which
                    // keeps it consistent with OpenedFilePath.
                    var openedFileName = YDUtils.GetFileNameFromCachePath(newFullFilePath, true);
                    openFile.OpenedFileName = openedFileName;
                    openFile.OpenedFilePath = newFullFilePath;
                    info.Commit();
                }

                info.End();
            }
        }

        /// <summary>
        /// 保存待ちファイルの名前変更処理
        /// </summary>
        /// <param name="oldFullFilePath"></param>
        /// <param name="newFullFilePath"></param>
        private void RenameYDInfo_CreateFile(string oldFullFilePath, string newFullFilePath)
        {
            using (var info = new YDInfo())
            {
                info.Begin(null);
                info.ReadFile();

                // 重複レコードが存在したらそちらを削除する
                info.CreateFiles.RemoveAll(i => i.CreatedFileName == newFullFilePath);

                // Records already named newFullFilePath were removed just before, so after the
                // rename only one record carries that name. Commit is called only if the old
                // record exists.
                var createFile = info.CreateFiles.FirstOrDefault(i => i.CreatedFileName == oldFullFilePath);
                if (createFile != null)
                {
                    createFile.CreatedFileName = newFullFilePath;
                    info.Commit();
                }

                info.End();
            }
        }

        /// <summary>
        /// ファイルチェンジ処理
        /// </summary>
        /// <param name="fullPath"></param>
        /// <param name="filePath"></param>
        private void ChangedFile(string fullPath, string filePath)
        {
            using (var info = new YDInfo())
            {
                info.Begin(null);
                info.ReadFile();
                // The store is read and End is called before the check, so the lookup works on a
                // read snapshot.
                info.End();

                // 編集ファイルに存在する場合
                if (info.OpenFiles.Any(n => String.Equals(n.OpenedFilePath, fullPath, StringComparison.OrdinalIgnoreCase)))
                {
                    // A path that matches an open file, ignoring case, is an edit of that file
                    // rather than a new file, so nothing is recorded.
                    return;
                }
            }

            // filePath is relative to the YD folder, as AddFile expects.
            AddFile(filePath);
        }

        /// <summary>
        /// フォルダ判定
        /// </summary>
        /// <param name="path"></param>
        /// <returns>true:フォルダ対象／false:フォルダ対象外</returns>
        private bool CheckIsValidDirectory(string path, string pathFromYDFolder)
        {
            // 登録対象のパスかを見る
            var folder = this.GetYDStruct_FolderInfo(pathFromYDFolder, false);
            // Paths outside a registered root and folder are rejected before the file system is
            // touched.
            if (folder == null)
            {
                return false;
            }

            var dir = new DirectoryInfo(path);

            // A file directly inside the YD folder is rejected by comparing its parent's full name
            // with the folder path as a string, and a directory is rejected by its attribute.
            if ((dir.Parent.FullName == YDUtils.GetYDFolderPath()) || ((dir.Attributes & FileAttributes.Directory) == FileAttributes.Directory))
            {
                return false;
            }

            var file = new FileInfo(path);

            // The extension must be recognised by OpenExeSettings.IsTarget, and a failed settings
            // load rejects every file.
            OpenExeSettings settings = new OpenExeSettings();
            if (settings.Initialize() == false)
            {
                // 設定情報がおかしい場合
                return false;
            }
            if (settings.IsTarget(file.Extension, "") != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 親フォルダのパスを取得
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        private string GetParentFolderPath(string filePath)
        {
            // Returns null instead of throwing, for example when Parent is null for a root path
            // and the property access fails inside the try.
            string ret = null;
            try
            {
                var dirInfo = new DirectoryInfo(filePath);
                ret = dirInfo.Parent.FullName;
            }
            catch { }
            return ret;
        }

        /// <summary>
        /// フォルダ情報取得
        /// </summary>
        /// <param name="filepath"></param>
        /// <param name="isFullPath"></param>
        /// <returns></returns>
        private YDStruct.FolderInfo GetYDStruct_FolderInfo(string filepath, bool isFullPath)
        {
            // Both names are derived from the cache path. isFullPath is false in every call in
            // this class, so filepath is relative to the YD folder.
            var rootName = Obtato.CommonApp.CCProxy.Communication.DTYD.Utility.YDUtils.GetRootNameFromCachePath(filepath, isFullPath);
            var folderName = Obtato.CommonApp.CCProxy.Communication.DTYD.Utility.YDUtils.GetFolderNameFromCachePath(filepath, isFullPath);
            // If either name is null or empty, null is returned without reading the structure
            // store.
            if (!string.IsNullOrEmpty(rootName) && !string.IsNullOrEmpty(folderName))
            {
                using (var ydstruct = new YDStruct())
                {
                    ydstruct.Begin(null);
                    // The structure is read and End is called before searching, so the lookup
                    // works on a read snapshot.
                    ydstruct.ReadFile();
                    ydstruct.End();

                    // 参加している所属先のみ
                    var root = ydstruct.Entries.FirstOrDefault(i => i.Name == rootName);
                    // Only the folders of a matching root entry are searched, and the first exact
                    // name match wins. A missing root or folder gives null.
                    if (root != null)
                    {
                        // エクスプローラ表示対象のみ
                        return root.Folders.FirstOrDefault(i => i.Name == folderName);
                    }
                }
            }
            return null;
        }
    }
}
