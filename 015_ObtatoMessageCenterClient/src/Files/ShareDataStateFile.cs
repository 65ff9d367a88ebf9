/*
 * Keeps the IDs of users recorded as having shared data, as one lazily loaded instance saved
 * through the base file class.
 */
namespace Obtato.MessageCenter.Client.Files
{
    using System.Collections.Generic;

    /// <summary>
    /// 共有データの状態（ShareDataState.xml）：共有データのあるユーザー
    /// </summary>
    public class ShareDataStateFile : SettingFile<ShareDataStateFile>
    {
        private static ShareDataStateFile instance;

        public static ShareDataStateFile Instance
        {
            get { return instance ?? (instance = Load("ShareDataState.xml")); }
        }

        protected override string FileName
        {
            get { return "ShareDataState.xml"; }
        }

        /// <summary>
        /// 共有データのあるユーザーID
        /// </summary>
        public List<string> UsersWithData { get; set; } = new List<string>();

        /// <summary>
        /// ユーザーの共有データの有無を記録します。
        /// </summary>
        public void UpdateUserInfo(string userId, bool hasData)
        {
            // Removing first keeps the list to one entry per call: recording "u1" twice with true
            // leaves one "u1", and then false removes it; an absent ID makes Remove a no-op.
            this.UsersWithData.Remove(userId);
            if (hasData)
            {
                this.UsersWithData.Add(userId);
            }
        }
    }
}
