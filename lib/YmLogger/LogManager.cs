namespace Obtato.YmLogger
{
    using System;
    using System.Reflection;
    using log4net.Repository;

    /// <summary>
    /// ロガーとリポジトリの取得（log4net の LogManager へ委譲）
    /// </summary>
    public static class LogManager
    {
        /// <summary>
        /// アセンブリ用のリポジトリを作成します。
        /// </summary>
        public static ILoggerRepository CreateRepository(Assembly repositoryAssembly, Type repositoryType)
        {
            return log4net.LogManager.CreateRepository(repositoryAssembly, repositoryType);
        }

        /// <summary>
        /// アセンブリのリポジトリからロガーを取得します。
        /// </summary>
        public static log4net.ILog GetLogger(Assembly repositoryAssembly, string name)
        {
            return log4net.LogManager.GetLogger(repositoryAssembly, name);
        }
    }
}
