/*
 * The web pages the message center opens. Each URL is a value of the same name under
 * HKLM\SOFTWARE\Obtato\MessageCenter\URL (an empty string when it is not set), so no address is
 * built into the program.
 */
namespace Obtato.MessageCenter.Client
{
    using Obtato.CommonApp.CCProxy.Communication.Util;

    /// <summary>
    /// Every property reads the registry through Get each time it is accessed. The class keeps no
    /// URL of its own, so a later read sees whatever value is stored then.
    /// </summary>
    public class UrlManager
    {
        /// <summary>
        /// A path under HKEY_LOCAL_MACHINE; every URL is a value directly under this one key, none
        /// in subkeys.
        /// </summary>
        private const string UrlKey = @"SOFTWARE\Obtato\MessageCenter\URL";

        /// <summary>
        /// Each UrlManager creates its own RegistryManager, held through the interface, and Get is
        /// the only code here that uses it.
        /// </summary>
        private readonly IRegistryManager registry = new RegistryManager();

        /// <summary>
        /// Each property passes its value name as a string literal, so the literal must match the
        /// registry value exactly; a mismatch reads the same as an unset value.
        /// </summary>
        public string AcquisitionSupportPageURL
        {
            get { return this.Get("AcquisitionSupportPageURL"); }
        }

        public string AddedValueURL
        {
            get { return this.Get("AddedValueURL"); }
        }

        public string CommonDataPageURL
        {
            get { return this.Get("CommonDataPageURL"); }
        }

        /// <summary>
        /// FAQ の検索（末尾に検索語を付ける）
        /// </summary>
        public string FAQSearchURL
        {
            // Returns the stored prefix as it is, and the caller appends the search term.
            get { return this.Get("FAQSearchURL"); }
        }

        /// <summary>
        /// Each FAQURL_ property reads a separate value by its own literal, so adding one takes a
        /// new property and a registry value of the same name.
        /// </summary>
        public string FAQURL_Aoiro
        {
            get { return this.Get("FAQURL_Aoiro"); }
        }

        public string FAQURL_AoiroOL
        {
            get { return this.Get("FAQURL_AoiroOL"); }
        }

        public string FAQURL_Hanbai_NW
        {
            get { return this.Get("FAQURL_Hanbai_NW"); }
        }

        public string FAQURL_Hanbai_pro
        {
            get { return this.Get("FAQURL_Hanbai_pro"); }
        }

        public string FAQURL_Hanbai_pro2U
        {
            get { return this.Get("FAQURL_Hanbai_pro2U"); }
        }

        public string FAQURL_Hanbai_pro5U
        {
            get { return this.Get("FAQURL_Hanbai_pro5U"); }
        }

        public string FAQURL_Hanbai_std
        {
            get { return this.Get("FAQURL_Hanbai_std"); }
        }

        public string FAQURL_KaikeiOL
        {
            get { return this.Get("FAQURL_KaikeiOL"); }
        }

        public string FAQURL_Kaikei_AE
        {
            get { return this.Get("FAQURL_Kaikei_AE"); }
        }

        public string FAQURL_Kaikei_NW
        {
            get { return this.Get("FAQURL_Kaikei_NW"); }
        }

        public string FAQURL_Kaikei_pro
        {
            get { return this.Get("FAQURL_Kaikei_pro"); }
        }

        public string FAQURL_Kaikei_pro2U
        {
            get { return this.Get("FAQURL_Kaikei_pro2U"); }
        }

        public string FAQURL_Kaikei_std
        {
            get { return this.Get("FAQURL_Kaikei_std"); }
        }

        public string FAQURL_Kokyaku
        {
            get { return this.Get("FAQURL_Kokyaku"); }
        }

        public string FAQURL_Kyuyo
        {
            get { return this.Get("FAQURL_Kyuyo"); }
        }

        public string FAQURL_Misoca
        {
            get { return this.Get("FAQURL_Misoca"); }
        }

        /// <summary>
        /// These properties follow the same pattern, and each one reads only its own value name,
        /// whatever other names look alike.
        /// </summary>
        public string FAQURL_NxCommerceOL
        {
            get { return this.Get("FAQURL_NxCommerceOL"); }
        }

        public string FAQURL_NxExpenseOL
        {
            get { return this.Get("FAQURL_NxExpenseOL"); }
        }

        public string FAQURL_NxKaikeiOL
        {
            get { return this.Get("FAQURL_NxKaikeiOL"); }
        }

        public string FAQURL_NxPayrollOL
        {
            get { return this.Get("FAQURL_NxPayrollOL"); }
        }

        public string FAQURL_NxPayrollStandard
        {
            get { return this.Get("FAQURL_NxPayrollStandard"); }
        }

        public string FAQURL_NxVouchersOL
        {
            get { return this.Get("FAQURL_NxVouchersOL"); }
        }

        public string FAQURL_Payroll
        {
            get { return this.Get("FAQURL_Payroll"); }
        }

        public string FAQURL_PayrollOL
        {
            get { return this.Get("FAQURL_PayrollOL"); }
        }

        public string FAQURL_Seikyu
        {
            get { return this.Get("FAQURL_Seikyu"); }
        }

        public string FAQURL_ShiroiroOL
        {
            get { return this.Get("FAQURL_ShiroiroOL"); }
        }

        public string MyPageURL
        {
            get { return this.Get("MyPageURL"); }
        }

        public string ObtatoPapPageURL
        {
            get { return this.Get("ObtatoPapPageURL"); }
        }

        public string OpEfficiencyPageURL
        {
            get { return this.Get("OpEfficiencyPageURL"); }
        }

        public string ProductIntroURL
        {
            get { return this.Get("ProductIntroURL"); }
        }

        public string ProductSeminarURL
        {
            get { return this.Get("ProductSeminarURL"); }
        }

        public string RegInfoChangePageURL
        {
            get { return this.Get("RegInfoChangePageURL"); }
        }

        public string SuppliesPurchaseURL
        {
            get { return this.Get("SuppliesPurchaseURL"); }
        }

        /// <summary>
        /// Every lookup ends here, with the fixed key, the given value name and string.Empty as the
        /// default. Callers can test the result with string.IsNullOrEmpty to detect an unset URL.
        /// Nothing is cached, so each property access costs one registry read.
        /// </summary>
        private string Get(string name)
        {
            return this.registry.GetFromHKLM(UrlKey, name, string.Empty);
        }
    }
}
