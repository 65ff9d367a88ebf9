namespace Obtato.YmLogger.Config
{
    using System.IO;
    using log4net.Repository;

    /// <summary>
    /// XML 設定の読み込み（log4net の XmlConfigurator へ委譲）
    /// </summary>
    public static class XmlConfigurator
    {
        /// <summary>
        /// ストリームの XML 設定でリポジトリを構成します。
        /// </summary>
        public static void Configure(ILoggerRepository repository, Stream configStream)
        {
            log4net.Config.XmlConfigurator.Configure(repository, configStream);
        }
    }
}
