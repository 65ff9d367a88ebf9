/*
 * Does the file-system work of a cleanup run and writes the optional debug log. Logging state and
 * the log path are static and set once by Initialize from the settings, so Initialize must run
 * before other calls for their messages to be kept. GetDirectoryList collects every subfolder,
 * checkDirectoryList drops excluded ones, GetFileList lists files by extension, and the delete
 * methods act on those lists. Failures are caught per item or per call, logged, and turned into
 * null, false or a skipped item rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;

using System.Globalization;

using Obtato.LogFileCleaner.Properties;

namespace Obtato.LogFileCleaner
{
    class FileOperator
    {
        private static string logFileName = null;
        private static StreamWriter sw = null;
        protected static bool isLogging = false;

        public void Initialize()
        {
            isLogging = Settings.Default.Logging;

            if (isLogging)
            {
                // デバック用ログファイル作成等
                string dir = System.Environment.GetFolderPath(
                    System.Environment.SpecialFolder.Personal) +
                  @"\Obtato\SystemLog\LogFileCleaner\";

                // フォルダ作成 
                Directory.CreateDirectory(dir);

                // ファイル名
                logFileName = dir + Settings.Default.DebugLogFileName;

                using (sw = new StreamWriter(logFileName, true, System.Text.Encoding.GetEncoding("Shift_JIS")))
                {
                    // Setting the calendar to Gregorian explicitly keeps the yyyy part a Western
                    // year, whatever calendar the culture could otherwise use.
                    CultureInfo ci = new CultureInfo("ja-JP", true);
                    ci.DateTimeFormat.Calendar = new GregorianCalendar();
                    sw.WriteLine(DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss:fff", ci)
                        + "\t" + "**** LogFileCleaner start. ****");
                }
            }
        }

        /// <summary>
        /// Runs only when the garbage collector finalizes the object, so this closing line is
        /// written at that point and carries no timestamp.
        /// </summary>
        ~FileOperator()
        {
            if (isLogging)
            {
                using (sw = new StreamWriter(logFileName, true, System.Text.Encoding.GetEncoding("Shift_JIS")))
                {
                    sw.WriteLine("**** LogFileCleaner finished. ****");
                }
            }
        }


        /// <summary>
        /// Returns every folder below dir. The direct children come first, then each child's own
        /// descendants are appended, so for a root holding A (with A1) and B the result is [A, B,
        /// A1]. Returns null if dir itself can't be listed.
        /// </summary>
        public List<string> GetDirectoryList(string dir)
        {
            List<string> directories = new List<string>();
            string[] wkstr = null;

            List<string> wklist = null;
           
            try
            {
                // ディレクトリ一覧を取得
                wkstr = Directory.GetDirectories(dir, "*", SearchOption.TopDirectoryOnly);
                // 文字列をリストへ変換
                directories.AddRange(wkstr);

                foreach (string str in wkstr)
                {

                    wklist = GetDirectoryList(str);
                    if (wklist != null)
                    {
                        directories.AddRange(wklist);
                    }
                    else
                    {
                        // A child that couldn't be listed is dropped, and since its subtree was
                        // never added, nothing beneath it appears either.
                        directories.Remove(str);
                    }
                }
            }
            catch
            {
                directories = null;
                this.WriteLog("**************************************************");
                this.WriteLog("*** " + dir + "のサブディレクトリ取得に失敗 ***");
                this.WriteLog("**************************************************");
            }
            return directories;
        }


        /// <summary>
        /// Lists the files directly in dir that match any of the given extensions, or all files
        /// when the array is null or empty; returns null if dir can't be opened.
        /// </summary>
        public List<FileInfo> GetFileList(string dir,string[] targetFileExtensions)
        {

            DirectoryInfo di = null;

            FileInfo[] wkfi = null;

            List<FileInfo> wkResult = null;

            string targetFileExtension = null;
            
            try
            {

                di = new DirectoryInfo(dir);

                wkResult = new List<FileInfo>();

                // ファイル一覧を取得(指定拡張子（複数可能）のみ）
                if (null != targetFileExtensions  && 0 != targetFileExtensions.Length)
                {
                    foreach (string wkextension in targetFileExtensions)
                    {
                        try
                        {
                            // Each extension becomes a wildcard pattern, so ".log" gives "*.log".
                            // A pattern that fails is skipped and the others still run.
                            targetFileExtension = "*" + wkextension;
                            wkfi = di.GetFiles(targetFileExtension, SearchOption.TopDirectoryOnly);

                            wkResult.AddRange(wkfi);
                        }
                        catch { }
                    }
                }
                else // 指定拡張子が設定されていない場合、全て。
                {
                    wkfi = di.GetFiles("*", SearchOption.TopDirectoryOnly);

                    wkResult.AddRange(wkfi);
                }


            }
            catch(Exception e)
            {
                wkResult = null;

                this.WriteLog("**************************************************");
                this.WriteLog("**** GetFileList Exception ****");
                this.WriteLog("**************************************************");
                this.WriteLog(e.Message);
                this.WriteLog("**************************************************");
            }

            return wkResult;  
        }

        /// <summary>
        /// Deletes each listed file whose length is zero. A failed delete is logged and the loop
        /// goes on; a null list throws to the caller.
        /// </summary>
        public void DeleteZeroFiles(List<FileInfo> files)
        {
            foreach(FileInfo fi in files)
            {
                try
                {
                    if (fi.Length.Equals(0L))
                    {
                        this.WriteLog("**** 削除ファイル:" + fi.FullName);
                        fi.Delete();
                    }
                }
                catch
                {
                    this.WriteLog("**** 削除失敗 ****");
                }
                   
            }
        }

        /// <summary>
        /// Removes the excluded folders from subDirectories and returns the result, or null on
        /// error. The list is returned unchanged when nonTargetDirs is null or the list is empty.
        /// </summary>
        public List<string>  checkDirectoryList(string dir, List<string> subDirectories, string[] nonTargetDirs)
        {
            string wkstr = null;
            List<string> results;
            try
            {

                // No copy is made, so the removals below also shrink the caller's list.
                results = subDirectories;

                // サブディレクトリリストが空の場合も、削除チェックを行わないのでその条件を追加。
                if (null != nonTargetDirs && false == subDirectories.Count.Equals(0))
                {
                    // 削除対象リストから、除外対象ディレクトリリストを取り除く。
                    foreach (string dirname in nonTargetDirs)
                    {
                        if (string.IsNullOrWhiteSpace(dirname))
                            continue;

                        // dir ends with a backslash and each entry is relative, so
                        // ".\Common\YmDownloadMgr" resolves to dir followed by
                        // "Common\YmDownloadMgr" once GetFullPath drops the dot.
                        wkstr = Path.GetFullPath(dir + dirname);

                        // Only folders that exist are excluded, and the match ignores case, so
                        // the folder and everything below it are removed.
                        if (Directory.Exists(wkstr))
                            results.RemoveAll(x => x.Equals(wkstr.TrimEnd(Path.DirectorySeparatorChar), StringComparison.OrdinalIgnoreCase)
                                || x.StartsWith(wkstr.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase));
                    }
                }

            }
            catch(Exception e)
            {
                results = null;

                this.WriteLog("**************************************************");
                this.WriteLog("*** GetDirectoryList Exception ***");
                this.WriteLog("**************************************************");
                this.WriteLog(e.Message);
                this.WriteLog("**************************************************");
            }

            return results;
        }

        // 保持期間を過ぎたファイルを削除する。
        public void DeletePastLogFiles(List<string> targetDirs, int Period, string[] targetFileExtensions)
        {

            
            // Each folder is handled on its own; the private overload catches its own errors, so
            // one folder can't stop the rest.
            foreach (string dir in targetDirs)
            {
                try
                {
                    // ディレクトリごとに保持期間設定を確認して削除する。
                    DeletePastLogFiles(dir, Period, targetFileExtensions);
                }
                catch
                {
                }
            }
        }
        // 保持期間を過ぎたファイルを削除する。
        private void DeletePastLogFiles(string targetDir, int Period, string[] targetFileExtensions)
        {
            // 削除ファイル
            try
            {
                List<FileInfo> fileList  = null;

                // Period is in months. With 13, the cutoff is midnight today minus 13 months; it
                // is compared with each file's local LastWriteTime and only strictly older files
                // go. A Period of 0 puts the cutoff at midnight today. A null file list makes
                // Where throw into the outer catch.
                IEnumerable<FileInfo>  delfileList = null;
                // ファイルリストを取得（取得したディレクトリが削除対象拡張子を持っている）
                fileList = GetFileList(targetDir, targetFileExtensions);

                // 削除対象ファイル取得
                delfileList = fileList.Where(x => x.LastWriteTime < DateTime.Today.AddMonths(Period * -1));

                // delfileList is a lazy query: Count() runs it once here, and the foreach runs it
                // again, reading the cutoff anew.
                if (delfileList.Count().Equals(0))
                {
                    this.WriteLog("**** ログ保持期間チェック対象のディレクトリ:" + targetDir.ToString() + ":削除対象なし");
                    return;
                }
                this.WriteLog("**** ログ保持期間チェック対象のディレクトリ:" + targetDir.ToString());
                this.WriteLog("**** 削除対象ファイルリスト ****");

                foreach (FileInfo fi in delfileList)
                {
                    try
                    {
                        this.WriteLog(fi.ToString());
                        fi.Delete();
                   }
                    catch
                    {
                        this.WriteLog("**** 削除失敗 ****");
                    }
                }

            }
            catch(Exception e) 
            {
                this.WriteLog("**************************************************");
                this.WriteLog("*** DeletePastLogFiles Exception ***");
                this.WriteLog("**************************************************");
                this.WriteLog(e.Message);
                this.WriteLog("**************************************************");
            }


        }

        /// <summary>
        /// Returns true only when no file exists anywhere below dir; empty subfolders don't count.
        /// Any error returns false, so the folder is kept.
        /// </summary>
        public bool checkDeleteFolder(string dir)
        {
            bool retbool = false;

            DirectoryInfo di = null;

            FileInfo[] wkfi = null;
            try
            {

                di = new DirectoryInfo(dir);

                // ファイル一覧を取得
                wkfi = di.GetFiles("*", SearchOption.AllDirectories);

                if (wkfi.Length.Equals(0))
                {
                    retbool = true;
                }
            }
            catch (Exception e)
            {
                this.WriteLog("**************************************************");
                this.WriteLog("**** GetFileList Exception ****");
                this.WriteLog("**************************************************");
                this.WriteLog(e.Message);
                this.WriteLog("**************************************************");
            }

            return retbool;
        }

        /// <summary>
        /// Does nothing while logging is off. Otherwise every call opens the file, appends one
        /// timestamped line and closes it, so each line reaches disk even if the process ends
        /// abruptly.
        /// </summary>
        public void WriteLog(string text)
        {
            if (isLogging)
            {
                using (sw = new StreamWriter(logFileName, true, System.Text.Encoding.GetEncoding("Shift_JIS")))
                {
                    CultureInfo ci = new CultureInfo("ja-JP", true);
                    ci.DateTimeFormat.Calendar = new GregorianCalendar();
                    sw.WriteLine(DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss:fff", ci) + "\t" + text);
                }
            }
        }
    }
}
