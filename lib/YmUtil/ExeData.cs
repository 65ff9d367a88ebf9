/*
 * Immutable pair of executable path and display name built by AppProcessList; the private setters
 * keep both values fixed after construction.
 */
namespace Obtato.YmUtil
{
    /// <summary>
    /// 起動中の製品アプリケーションの情報です。
    /// </summary>
    public class ExeData
    {
        public ExeData(string exePath, string exeJapaneseName)
        {
            ExePath = exePath;
            ExeJapaneseName = exeJapaneseName;
        }

        /// <summary>実行ファイルのパス</summary>
        public string ExePath { get; private set; }

        /// <summary>表示名(非表示のプロセスは "[hidden]" で始まる)</summary>
        public string ExeJapaneseName { get; private set; }
    }
}
