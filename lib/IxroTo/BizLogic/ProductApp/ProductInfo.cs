using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using Obtato.IxroTo.BizLogic.Activation;
using Obtato.IxroTo.BizLogic.OnlineUpdate;

namespace Obtato.IxroTo.BizLogic.ProductApp
{
    /// <summary>
    /// 製品の実行ファイルと、それをインストールしたモジュールのレジストリ情報から得る製品情報です。
    /// </summary>
    public class ProductInfo
    {
        /// <summary>製品の実行ファイルのパスから読み込みます。登録されていない製品なら例外を投げます。</summary>
        public ProductInfo(string exePath)
        {
            if (!File.Exists(exePath))
                throw new FileNotFoundException("製品が見つかりません。", exePath);

            ModulePath = Path.GetFullPath(exePath);
            InstalledModule module = InstalledModule.LoadFromRegistry(m => !string.IsNullOrEmpty(m.ExePath)
                && string.Equals(Path.GetFullPath(m.ExePath), ModulePath, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
            if (module == null)
                throw new InvalidOperationException("インストールされていない製品です。" + exePath);

            string keyPath = InstalledModule.RootKeyPath
                + (string.IsNullOrEmpty(module.Category) ? "" : "\\" + module.Category)
                + "\\Module" + module.ModuleID.ToString("D10");
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(keyPath))
            {
                if (key == null)
                    keyPath = InstalledModule.RootKeyPath + "\\Module" + module.ModuleID.ToString("D10");
            }
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(keyPath))
            {
                string[] gathering = key.GetValue("GatheringCategory") as string[];
                ModuleDefInfo = new ModuleDefInfo(
                    module.ModuleID,
                    @"HKLM\" + keyPath,
                    gathering != null ? gathering.ToList() : new[] { module.Category }.ToList());
                object accountNo = key.GetValue("AccountNo");
                if (accountNo != null)
                    AccountInfo = new AccountInfo(Convert.ToInt64(accountNo), key.GetValue("Password") as string);
                productID = Convert.ToInt64(key.GetValue("ProductID", 0));
                string end = key.GetValue("AgreementTermEnd") as string;
                if (!string.IsNullOrEmpty(end))
                    agreementTermEnd = DateTime.Parse(end, CultureInfo.InvariantCulture);
            }
        }

        private readonly long productID;
        private readonly DateTime? agreementTermEnd;

        /// <summary>製品の実行ファイルのパス</summary>
        public string ModulePath { get; private set; }

        /// <summary>モジュール定義情報</summary>
        public ModuleDefInfo ModuleDefInfo { get; private set; }

        /// <summary>口座情報(未登録なら null)</summary>
        public AccountInfo AccountInfo { get; private set; }

        /// <summary>現在のグレードの定義情報</summary>
        public GradeDefInfo GetCurrentGradeDefInfo()
        {
            return new GradeDefInfo(productID);
        }

        /// <summary>実行ファイルのファイルバージョン</summary>
        public Version GetProductFileVersion()
        {
            FileVersionInfo info = FileVersionInfo.GetVersionInfo(ModulePath);
            return new Version(info.FileMajorPart, info.FileMinorPart, info.FileBuildPart, info.FilePrivatePart);
        }

        /// <summary>
        /// ライセンス認証状態。認証はライセンスサーバーの応答でしか記録されず、この端末には記録がないため未認証です。
        /// </summary>
        public ActivateStatus GetActivateStatus()
        {
            return ActivateStatus.NotActivated;
        }

        /// <summary>契約期間の情報</summary>
        public AgreementTermInfo GetAgreementTermInfo()
        {
            return new AgreementTermInfo(agreementTermEnd, DateTime.Today);
        }
    }
}
