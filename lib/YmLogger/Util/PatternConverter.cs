namespace Obtato.YmLogger.Util
{
    /// <summary>
    /// ログ設定のパターン変換の基底（log4net の PatternConverter）
    /// </summary>
    public abstract class PatternConverter : log4net.Util.PatternConverter
    {
    }
}
