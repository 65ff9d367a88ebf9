/*
 * Per-product license state whose IsNeed properties form a chain: activation first, then user
 * registration, then product registration.
 */
namespace Obtato.MessageCenter.Client
{
    using Obtato.MessageCenter.Client.Model.Launcher;

    /// <summary>
    /// 製品のライセンス認証・ユーザー登録・製品登録の状態
    /// </summary>
    internal class ProductLicenseInfo
    {
        public LauncherInfo Info { get; set; }

        public int Code { get; set; }

        public string ProductName { get; set; }

        /// <summary>
        /// ライセンスのプロダクトID
        /// </summary>
        public int? LicensedCode { get; set; }

        public bool IsLicenseActivated { get; set; }

        public bool IsUserRegistered { get; set; }

        public bool IsProductRegistered { get; set; }

        /// <summary>
        /// At most one IsNeed property is true at a time. For example, an activated product that is
        /// not user-registered gives only IsNeedUserRegistration, and with all three stored flags
        /// true, none is needed.
        /// </summary>
        public bool IsNeedLicenseActivation
        {
            get { return !this.IsLicenseActivated; }
        }

        public bool IsNeedUserRegistration
        {
            get { return this.IsLicenseActivated && !this.IsUserRegistered; }
        }

        public bool IsNeedProductRegistration
        {
            get { return this.IsLicenseActivated && this.IsUserRegistered && !this.IsProductRegistered; }
        }

        /// <summary>
        /// ライセンス認証の案内を操作したかどうか
        /// </summary>
        public bool IsLicenseActivationDone { get; set; }

        /// <summary>
        /// The Done flags are stored on their own and never feed into the IsNeed values.
        /// </summary>
        public bool IsUserRegistrationDone { get; set; }

        public bool IsProductRegistrationDone { get; set; }
    }
}
