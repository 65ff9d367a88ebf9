namespace Obtato.YmLogger.Repository.Hierarchy
{
    /// <summary>
    /// 階層型のロガーリポジトリ（log4net の Hierarchy）
    /// </summary>
    public class Hierarchy : log4net.Repository.Hierarchy.Hierarchy
    {
    }
}
