/*
 * Checked again on each read in the AppDomain's base directory, which can differ from the folder
 * FireworkContext.OnlineVersion reads YmUpdate.exe from.
 */
using System;
using System.IO;

namespace Obtato.YmWorkflow.UpdateFireworks
{
    /// <summary>
    /// アップデート処理の設定です。
    /// </summary>
    public class FireworkSettings
    {
        /// <summary>オンラインアップデートモジュール(YmUpdate.exe)が同じフォルダにあるかどうか</summary>
        public bool IsCheckUpdaterExists
        {
            get { return File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "YmUpdate.exe")); }
        }
    }
}
