namespace Obtato.IxroTo.Def
{
    /// <summary>
    /// アップデートモジュールの必須区分です。
    /// </summary>
    public enum UpdateRequired
    {
        No,
        Yes,
    }
}
