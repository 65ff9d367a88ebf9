/*
 * Fixed Japanese message texts; the only property returns the text for a rejected product
 * registration number.
 */
namespace Obtato.YmWorkflow.Properties
{
    /// <summary>
    /// ワークフロー共通のメッセージです。
    /// </summary>
    public static class Resources
    {
        /// <summary>製品登録番号が不正</summary>
        public static string MSG_INVALID_REGISTRATION_NUMBER
        {
            get { return "製品登録番号が正しくないため、オンラインアップデートを実行できません。\r\n製品登録番号を確認してから、再度実行してください。"; }
        }
    }
}
