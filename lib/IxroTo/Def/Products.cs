/*
 * Product kinds; ModuleDefInfo matches the registry's Product text to these member names exactly.
 */
namespace Obtato.IxroTo.Def
{
    /// <summary>
    /// 製品の種類です。
    /// </summary>
    public enum Products
    {
        Animo,
        Ftp,
        Kyuyo,
        Sangyo,
        ToShin,
    }
}
