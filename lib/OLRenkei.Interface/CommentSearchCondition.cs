/*
 * Three string codes for the comment fetch condition, each equal to its constant's name.
 */
namespace Obtato.Drive.OLRenkei.Interface
{
    /// <summary>
    /// コメントの取得条件
    /// </summary>
    public static class CommentSearchCondition
    {
        public const string ALL = "ALL";

        public const string SABUN = "SABUN";

        public const string THREAD = "THREAD";
    }
}
