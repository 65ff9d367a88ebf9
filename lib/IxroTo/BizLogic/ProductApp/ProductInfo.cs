/*
 * Builds the runtime view of one installed product from its executable path. The constructor
 * matches the path to an installed module, works out that module's registry key under HKLM, loads
 * the module definition, and then calls Reload. Reload re-reads the account, product and agreement
 * values from that key and reopens the LicenseRecord keyed by the module ID. Serial and
 * registration numbers and the guidance count live in that record, and a null record reads as
 * nothing stored. StartupProduct creates the record when none exists, and SaveSerialNo refuses to
 * work until then.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Win32;
using Obtato.IxroTo.BizLogic.Activation;
using Obtato.IxroTo.BizLogic.OnlineUpdate;
using Obtato.IxroTo.BizLogic.Registration;

namespace Obtato.IxroTo.BizLogic.ProductApp
{
    /// <summary>
    /// 製品の実行ファイルと、それをインストールしたモジュールのレジストリ情報から得る製品情報です。
    /// 登録番号などのライセンス情報は LicenseRecord に保持します。
    /// 認証はライセンスサーバーの応答でしか記録されず、この端末には記録がないため、認証状態は常に未認証です。
    /// </summary>
    public class ProductInfo
    {
        /// <summary>
        /// Names of the values kept in the LicenseRecord. Renaming one leaves values already stored
        /// under the old name unread.
        /// </summary>
        private const string ObtatoRegNoKey = "ObtatoRegNo";
        private const string SerialNoKey = "SerialNo";
        private const string GuidedCountKey = "OfflineUserRegistGuidedCount";

        /// <summary>
        /// Hive-relative path chosen by the constructor. It does not change after construction, and
        /// every later registry read or write uses it.
        /// </summary>
        private readonly string keyPath;
        private long productID;
        private DateTime? agreementTermEnd;
        /// <summary>
        /// Null until a record exists; StartupProduct creates one when Open finds none.
        /// </summary>
        private LicenseRecord record;

        /// <summary>製品の実行ファイルのパスから読み込みます。登録されていない製品なら例外を投げます。</summary>
        public ProductInfo(string exePath)
        {
            // Checked before GetFullPath so a missing file fails with FileNotFoundException rather
            // than the "not installed" error.
            if (!File.Exists(exePath))
                throw new FileNotFoundException("製品が見つかりません。", exePath);

            ModulePath = Path.GetFullPath(exePath);
            // Both sides go through GetFullPath and are compared ignoring case, so
            // "C:\App\.\X.exe" and "c:\app\x.exe" match the same module. Modules with no ExePath
            // are skipped, and the first match wins.
            InstalledModule module = InstalledModule.LoadFromRegistry(m => !string.IsNullOrEmpty(m.ExePath)
                && string.Equals(Path.GetFullPath(m.ExePath), ModulePath, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
            if (module == null)
                throw new InvalidOperationException("インストールされていない製品です。" + exePath);

            // The key name is "Module" plus the module ID padded to ten digits. For example,
            // module 42 under category "Cat" gives RootKeyPath + "\Cat\Module0000000042".
            keyPath = InstalledModule.RootKeyPath
                + (string.IsNullOrEmpty(module.Category) ? "" : "\\" + module.Category)
                + "\\Module" + module.ModuleID.ToString("D10");
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(keyPath))
            {
                // When the category key is absent, the module key is looked up directly under the
                // root instead.
                if (key == null)
                    keyPath = InstalledModule.RootKeyPath + "\\Module" + module.ModuleID.ToString("D10");
            }
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(keyPath))
            {
                // Read as a multi-string value. When it is absent, the module's own category
                // becomes the only entry.
                string[] gathering = key.GetValue("GatheringCategory") as string[];
                ModuleDefInfo = new ModuleDefInfo(
                    module.ModuleID,
                    @"HKLM\" + keyPath,
                    gathering != null ? gathering.ToList() : new[] { module.Category }.ToList());
                ModuleDefInfo.LoadDefinition(key);
            }
            // Must run after ModuleDefInfo is set, because Reload opens the record by
            // ModuleDefInfo.ID.
            Reload();
        }

        /// <summary>製品の実行ファイルのパス</summary>
        public string ModulePath { get; private set; }

        /// <summary>モジュール定義情報</summary>
        public ModuleDefInfo ModuleDefInfo { get; private set; }

        /// <summary>口座情報(未登録なら null)</summary>
        public AccountInfo AccountInfo { get; private set; }

        /// <summary>ダイアログのキャプション(製品名)</summary>
        public string Caption
        {
            get { return ModuleDefInfo.ApplicationName; }
        }

        /// <summary>登録されている製品シリアル番号(ない場合は null)</summary>
        public SerialNo SerialNo
        {
            get
            {
                // Parsed on every read, so a stored value that is not a valid serial number throws
                // FormatException here.
                string s = record == null ? null : record[SerialNoKey];
                return s == null ? null : SerialNo.Parse(s);
            }
        }

        /// <summary>レジストリとライセンス情報を読み直します。</summary>
        public void Reload()
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(keyPath))
            {
                object accountNo = key.GetValue("AccountNo");
                // AccountInfo exists only when AccountNo is present. A QWord, a DWORD or a numeric
                // string all convert, and Password may be null.
                AccountInfo = accountNo != null ? new AccountInfo(Convert.ToInt64(accountNo, CultureInfo.InvariantCulture), key.GetValue("Password") as string) : null;
                productID = Convert.ToInt64(key.GetValue("ProductID", 0), CultureInfo.InvariantCulture);
                string end = key.GetValue("AgreementTermEnd") as string;
                // Parsed with the invariant culture. An unparseable value throws, and a missing or
                // empty value means there is no end date.
                agreementTermEnd = string.IsNullOrEmpty(end) ? (DateTime?)null : DateTime.Parse(end, CultureInfo.InvariantCulture);
            }
            // The record is reopened on every Reload; the members below handle the null that Open
            // can return.
            record = LicenseRecord.Open(ModuleDefInfo.ID.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// 製品の起動準備をします。ライセンス情報がなければ作成します。
        /// </summary>
        /// <param name="isCreateActivationInfo">ライセンス情報を新しく作成した場合 true</param>
        public void StartupProduct(out bool isCreateActivationInfo)
        {
            // Reloads first so the null check below sees the record as it is now, not as it was at
            // construction.
            Reload();
            // True only when this call creates the record.
            isCreateActivationInfo = record == null;
            if (record == null)
                record = LicenseRecord.Create(ModuleDefInfo.ID.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>製品の起動準備をします。</summary>
        public void StartupProduct()
        {
            bool created;
            StartupProduct(out created);
        }

        /// <summary>
        /// ライセンス認証状態。認証はライセンスサーバーの応答でしか記録されず、この端末には記録がないため未認証です。
        /// </summary>
        public ActivateStatus GetActivateStatus()
        {
            return ActivateStatus.NotActivated;
        }

        /// <summary>現在のグレードの定義情報(登録番号の製品番号に合うグレード、なければ最初のグレード)</summary>
        public ModuleDefInfo.GradeDefInfo GetCurrentGradeDefInfo()
        {
            ObtatoRegNo regNo = GetRegisteredObtatoRegNo();
            // The first four digits of the registration number are compared with each grade's
            // ProductID, so a number starting "1235" selects the grade with product 1235. With no
            // number or no match, the first grade is used, and an empty grade list gives null.
            var grade = regNo == null ? null : ModuleDefInfo.GradeDefInfoList.FirstOrDefault(g => g.ProductID == regNo.ProductID);
            return grade ?? ModuleDefInfo.GradeDefInfoList.FirstOrDefault();
        }

        /// <summary>実行ファイルのファイルバージョン</summary>
        public Version GetProductFileVersion()
        {
            FileVersionInfo info = FileVersionInfo.GetVersionInfo(ModulePath);
            // All four parts come from the file's version resource; a file without one gives
            // 0.0.0.0.
            return new Version(info.FileMajorPart, info.FileMinorPart, info.FileBuildPart, info.FilePrivatePart);
        }

        /// <summary>契約期間の情報</summary>
        public AgreementTermInfo GetAgreementTermInfo()
        {
            // Compared with today's local date; a null end date is passed on unchanged.
            return new AgreementTermInfo(agreementTermEnd, DateTime.Today);
        }

        /// <summary>試用期間の情報。ライセンスサーバーが試用を与えていないため残りは 0 日です。</summary>
        public TrialTermInfo GetTrialTermInfo()
        {
            return new TrialTermInfo(0);
        }

        /// <summary>登録されている弥生製品登録番号(ない場合は null)</summary>
        public ObtatoRegNo GetRegisteredObtatoRegNo()
        {
            string s = record == null ? null : record[ObtatoRegNoKey];
            // CheckAllTableSource runs first, so a damaged stored value gives null instead of
            // Parse's FormatException.
            return s == null || !ObtatoRegNo.CheckAllTableSource(s) ? null : ObtatoRegNo.Parse(s);
        }

        /// <summary>弥生製品登録番号の登録を取り消します。</summary>
        public void UnregistObtatoRegNo()
        {
            if (record == null)
                return;
            // Clears the stored number and saves at once.
            record[ObtatoRegNoKey] = null;
            record.Save();
        }

        /// <summary>
        /// サーバーに渡すライセンス情報IDを作成します。弥生製品登録番号が未登録の場合は null です。
        /// </summary>
        public string CreateLicenseInfoID()
        {
            ObtatoRegNo regNo = GetRegisteredObtatoRegNo();
            if (regNo == null)
                return null;
            // The hash input joins the 16-digit number, the module ID and the machine name with
            // '|'. The same number therefore gives a different ID on another machine or for
            // another module.
            using (var sha = SHA1.Create())
            {
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(regNo + "|" + ModuleDefInfo.ID + "|" + Environment.MachineName));
                // BitConverter gives uppercase hex pairs joined by '-'. Removing the dashes leaves
                // 40 characters for SHA-1's 20 bytes.
                return BitConverter.ToString(hash).Replace("-", string.Empty);
            }
        }

        /// <summary>
        /// 入力なしでオンライン認証を始められるか(登録番号と、シリアル番号またはお客様番号が登録済みか)を返します。
        /// </summary>
        public bool CanExecOnlineActivation(bool isAuto)
        {
            // Needs a valid registration number plus at least one of a stored serial number or an
            // account.
            return GetRegisteredObtatoRegNo() != null && (SerialNo != null || AccountInfo != null);
        }

        /// <summary>オフライン時のユーザー登録案内を表示した回数</summary>
        public int GetOfflineUserRegistGuidedCount()
        {
            int count;
            // A missing record, or a missing or non-numeric value, counts as 0.
            return record != null && int.TryParse(record[GuidedCountKey], out count) ? count : 0;
        }

        /// <summary>オフライン時のユーザー登録案内を表示した回数を1増やします。</summary>
        public void IncrementOfflineUserRegistGuidedCount()
        {
            if (record == null)
                return;
            // Writes the current count plus one and saves straight away, so 0 becomes "1".
            record[GuidedCountKey] = (GetOfflineUserRegistGuidedCount() + 1).ToString(CultureInfo.InvariantCulture);
            record.Save();
        }

        internal void SaveSerialNo(SerialNo serialNo)
        {
            // StartupProduct must have run first, because no record is created here.
            if (record == null)
                throw new InvalidOperationException("製品の起動準備が済んでいません。");
            record[SerialNoKey] = serialNo.ToString();
            record.Save();
        }

        internal void SaveAccountNo(long accountNo)
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(keyPath, true))
            {
                // Stored as a QWord so the full long fits. The Reload that follows refreshes
                // AccountInfo from the key and reopens the record.
                key.SetValue("AccountNo", accountNo, RegistryValueKind.QWord);
            }
            Reload();
        }
    }
}
