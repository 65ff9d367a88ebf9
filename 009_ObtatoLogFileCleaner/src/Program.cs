/*
 * Runs one cleanup pass over the SystemLog folder in the user's Documents folder. After the debug
 * log and schedule are set up and the run is found due, it lists all subfolders and deletes
 * zero-length files in them. It then drops excluded folders from the list, deletes
 * target-extension files older than the retention period, and finally removes folders with no
 * files left. The schedule is saved in the finally block whenever the second try is entered.
 */
using System;
using System.IO;

using System.Collections.Generic;
using Obtato.LogFileCleaner.Properties;

namespace Obtato.LogFileCleaner
{
    class Program
    {
        static void Main(string[] args)
        {
            FileOperator fo = new FileOperator();
            executionManager exeMan = new executionManager();
            try
            {
                // ディレクトリ検索等準備
                fo.Initialize();
                // fo is set up first so its log is ready. If this step fails or the run isn't due,
                // Main returns before the second try, so End never runs and the saved run time
                // stays unchanged.
                exeMan.Initialize();
                if (!exeMan.IsExecutable())
                    return;
            }
            catch
            {
                return;
            }

            string systemLogDirectory = null;

            string[] targetFileExtensions;

            string targetFileExtensionsSql = null;

            List<string> directories = null;

            List<FileInfo> fileList = null;

            List<FileInfo> delfileList = null;

            string[] nonTargetDirs = null;

            List<string> delwithoutConfigDir = null;

            int RetentionPeriod = 0;

            try
            {
                // GetFullPath leaves a Windows path as it is and gives one spelling of the path
                // under Mono, so the excluded-folder match below compares like with like.
                systemLogDirectory = Path.GetFullPath(System.Environment.GetFolderPath(
                    System.Environment.SpecialFolder.Personal) +
                  @"\Obtato\SystemLog\");

                fo.WriteLog("");
                fo.WriteLog("削除チェック対象となるディレクトリ");
                fo.WriteLog("systemLogDirectory: " + systemLogDirectory);

                if (!System.IO.Directory.Exists(systemLogDirectory))
                {
                    fo.WriteLog("systemLogDirectory なし");
                    // Returning here still goes through the finally block, so the run time is
                    // saved.
                    return;
                }

                // 削除対象拡張子取得
                targetFileExtensions = Settings.Default.TargetFileExtensions.Split(',');
                // 削除対象拡張子SQL作成
                foreach (string extension in targetFileExtensions)
                {
                    try
                    {
                        // Builds a quoted list only for the debug log: ".log,.txt,.zip" becomes
                        // "'.log','.txt','.zip'," and the trailing comma is cut below.
                        targetFileExtensionsSql = targetFileExtensionsSql + "'" + extension + "',";
                    }
                    catch { }
                }

                if (null == targetFileExtensionsSql)
                {
                    targetFileExtensionsSql = "*";
                }
                else 
                {
                    targetFileExtensionsSql = targetFileExtensionsSql.Substring(0, targetFileExtensionsSql.Length - 1);
                }

                fo.WriteLog("削除チェック対象となる拡張子");
                fo.WriteLog("targetFileExtensions: " + targetFileExtensionsSql);
                
                fo.WriteLog("");
                fo.WriteLog("削除チェック対象となるディレクトリ一覧");

                // ディレクトリ一覧取得
                directories = fo.GetDirectoryList(systemLogDirectory);
                // A null list from GetDirectoryList makes this loop throw, which ends the run
                // through the outer catch.
                foreach (string directory in directories)
                {
                    fo.WriteLog("*** " + directory);

                }

                fo.WriteLog("");
                fo.WriteLog("");
                fo.WriteLog("0サイズファイルの削除チェック");

                // ０サイズを削除する。
                delfileList = new List<FileInfo>();

                foreach (string dir in directories)
                {
                    // Passing null lists every file regardless of extension. Files directly in
                    // systemLogDirectory aren't included, since directories holds only its
                    // subfolders.
                    fileList = fo.GetFileList(dir, null);
                    // ファイル一覧取得
                    delfileList.AddRange(fileList);
                }

                fo.WriteLog("0サイズチェック対象ファイルリスト");
                foreach (FileInfo f in delfileList)
                {
                    fo.WriteLog(f.FullName);
                }
                fo.WriteLog("");


                // ０サイズファイル削除
                fo.WriteLog("0サイズファイルの削除ファイル");
                fo.DeleteZeroFiles(delfileList);

                fo.WriteLog("");
                fo.WriteLog("");
                fo.WriteLog("ログ保持期間切れファイルの削除チェック");
                // 削除対象外ディレクトリ取得
                nonTargetDirs = Settings.Default.NonTargetDirectories.Split(',');

                // 削除対象外ディレクトリ削除
                delwithoutConfigDir = fo.checkDirectoryList(systemLogDirectory, directories, nonTargetDirs);

                // 保持期間（月数）取得
                RetentionPeriod = Settings.Default.RetentionPeriod;


                // 保持期間を経過したログファイルを削除
                fo.DeletePastLogFiles(delwithoutConfigDir, RetentionPeriod, targetFileExtensions);

                // 空ディレクトリを削除する
                fo.WriteLog("");
                fo.WriteLog("");
                fo.WriteLog("空ディレクトリの削除");

                // directories is the same list that checkDirectoryList pruned, so excluded folders
                // are skipped here too. The list is reversed so descendants come before their
                // parents, and Directory.Delete(dir) removes a folder only once it is empty, so
                // excluded folders beneath it stay.
                directories.Reverse();
                foreach (string dir in directories)
                {
                    if (Directory.Exists(dir))
                    {
                        if (fo.checkDeleteFolder(dir))
                        {
                            try
                            {
                                Directory.Delete(dir);
                                fo.WriteLog("ディレクトリ削除:" + dir);
                            }
                            catch
                            {
                                // 削除失敗時は処理継続
                            }

                        }
                    }
                }

            }
            catch (Exception e)
            {
                fo.WriteLog("**************************************************");
                fo.WriteLog("**** Main Exception ****");
                fo.WriteLog("**************************************************");
                fo.WriteLog(e.Message);
                fo.WriteLog("**************************************************");
            }
            finally
            {
                // Saves the schedule with the current UTC time, even after an exception in the
                // pass.
                exeMan.End();
            }
        }
    }
}
