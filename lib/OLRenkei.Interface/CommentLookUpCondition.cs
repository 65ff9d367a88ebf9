/*
 * Defines only one string value, meaning the look-later flag is off.
 */
namespace Obtato.Drive.OLRenkei.Interface
{
    /// <summary>
    /// あとで見るの指定
    /// </summary>
    public static class CommentLookUpCondition
    {
        public const string NOT = "0";
    }
}
