using System;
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
    /// インストールされた製品と、そのライセンス情報です。
    /// 製品はレジストリのモジュール登録(ExePath)から探し、ライセンス情報は LicenseRecord に保持します。
    /// この端末だけで到達できる認証状態は 未認証・モジュール定義読込失敗 だけで、
    /// 認証済み・試用の状態は認証サーバーの応答なしには作られません。
    /// </summary>
    public class ProductInfo
    {
        private const string ObtatoRegNoKey = "ObtatoRegNo";
        private const string SerialNoKey = "SerialNo";
        private const string CustomerNoKey = "CustomerNo";
        private const string GuidedCountKey = "OfflineUserRegistGuidedCount";

        private readonly InstalledModule _module;
        private LicenseRecord _record;

        /// <summary>
        /// 実行ファイルのパスから製品情報を作成します。
        /// </summary>
        /// <exception cref="ArgumentException">登録されていない製品の場合</exception>
        public ProductInfo(string exePath)
        {
            string full = Path.GetFullPath(exePath);
            _module = InstalledModule.LoadFromRegistry(
                m => !string.IsNullOrEmpty(m.ExePath) && string.Equals(Path.GetFullPath(m.ExePath), full, StringComparison.OrdinalIgnoreCase))
                .FirstOrDefault();
            if (_module == null)
                throw new ArgumentException("インストールされていない製品です。" + exePath, "exePath");

            ModulePath = _module.ExePath;
            try
            {
                using (RegistryKey key = OpenModuleKey())
                {
                    ModuleDefInfo = ModuleDefInfo.Load(key);
                }
            }
            catch (InvalidDataException)
            {
                ModuleDefInfo = null;
            }
            Reload();
        }

        /// <summary>製品の実行ファイルのパス</summary>
        public string ModulePath { get; private set; }

        /// <summary>モジュール定義情報(読み込めなかった場合は null)</summary>
        public ModuleDefInfo ModuleDefInfo { get; private set; }

        /// <summary>ダイアログのキャプション(製品名)</summary>
        public string Caption
        {
            get { return ModuleDefInfo != null ? ModuleDefInfo.ApplicationName : _module.Name; }
        }

        /// <summary>お客様番号の情報</summary>
        public AccountInfo AccountInfo
        {
            get { return new AccountInfo(_record == null ? null : _record[CustomerNoKey]); }
        }

        /// <summary>登録されている製品シリアル番号(ない場合は null)</summary>
        public SerialNo SerialNo
        {
            get
            {
                string s = _record == null ? null : _record[SerialNoKey];
                return s == null ? null : SerialNo.Parse(s);
            }
        }

        /// <summary>ライセンス情報を読み直します。</summary>
        public void Reload()
        {
            _record = ModuleDefInfo == null ? null : LicenseRecord.Open(ModuleDefInfo.ID);
        }

        /// <summary>
        /// 製品の起動準備をします。ライセンス情報がなければ作成します。
        /// </summary>
        /// <param name="isCreateActivationInfo">ライセンス情報を新しく作成した場合 true</param>
        /// <exception cref="InvalidOperationException">モジュール定義情報がない製品の場合</exception>
        public void StartupProduct(out bool isCreateActivationInfo)
        {
            isCreateActivationInfo = false;
            if (ModuleDefInfo == null)
                return;
            Reload();
            if (_record == null)
            {
                _record = LicenseRecord.Create(ModuleDefInfo.ID);
                isCreateActivationInfo = true;
            }
        }

        /// <summary>製品の起動準備をします。</summary>
        public void StartupProduct()
        {
            bool created;
            StartupProduct(out created);
        }

        /// <summary>認証状態を返します。</summary>
        public ActivateStatus GetActivateStatus()
        {
            if (ModuleDefInfo == null)
                return ActivateStatus.ModuleDefInfoNG;
            return ActivateStatus.NotWarranty;
        }

        /// <summary>現在のグレードの定義情報を返します。</summary>
        public ModuleDefInfo.GradeDefInfo GetCurrentGradeDefInfo()
        {
            ObtatoRegNo regNo = GetRegisteredObtatoRegNo();
            if (regNo != null)
            {
                var grade = ModuleDefInfo.GradeDefInfoList.FirstOrDefault(g => g.ProductID == regNo.ProductID);
                if (grade != null)
                    return grade;
            }
            return ModuleDefInfo.GradeDefInfoList[0];
        }

        /// <summary>登録されている弥生製品登録番号(ない場合は null)</summary>
        public ObtatoRegNo GetRegisteredObtatoRegNo()
        {
            string s = _record == null ? null : _record[ObtatoRegNoKey];
            return s == null || !ObtatoRegNo.CheckAllTableSource(s) ? null : ObtatoRegNo.Parse(s);
        }

        /// <summary>弥生製品登録番号の登録を取り消します。</summary>
        public void UnregistObtatoRegNo()
        {
            if (_record == null)
                return;
            _record[ObtatoRegNoKey] = null;
            _record.Save();
        }

        /// <summary>契約期間の情報を返します。この端末には契約期間の情報はありません。</summary>
        public AgreementTermInfo GetAgreementTermInfo()
        {
            return new AgreementTermInfo(null, DateTime.Today);
        }

        /// <summary>試用期間の情報を返します。認証サーバーが試用を与えていないため残りは 0 日です。</summary>
        public TrialTermInfo GetTrialTermInfo()
        {
            return new TrialTermInfo(0);
        }

        /// <summary>
        /// サーバーに渡すライセンス情報IDを作成します。弥生製品登録番号が未登録の場合は null です。
        /// </summary>
        public string CreateLicenseInfoID()
        {
            ObtatoRegNo regNo = GetRegisteredObtatoRegNo();
            if (regNo == null)
                return null;
            using (var sha = SHA1.Create())
            {
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(regNo + "|" + ModuleDefInfo.ID + "|" + Environment.MachineName));
                return BitConverter.ToString(hash).Replace("-", string.Empty);
            }
        }

        /// <summary>
        /// 入力なしでオンライン認証を始められるか(登録番号とシリアル番号またはお客様番号が登録済みか)を返します。
        /// </summary>
        public bool CanExecOnlineActivation(bool isAuto)
        {
            return GetRegisteredObtatoRegNo() != null && (SerialNo != null || AccountInfo.CustomerNo != null);
        }

        /// <summary>オフライン時のユーザー登録案内を表示した回数</summary>
        public int GetOfflineUserRegistGuidedCount()
        {
            int count;
            return _record != null && int.TryParse(_record[GuidedCountKey], out count) ? count : 0;
        }

        /// <summary>オフライン時のユーザー登録案内を表示した回数を1増やします。</summary>
        public void IncrementOfflineUserRegistGuidedCount()
        {
            if (_record == null)
                return;
            _record[GuidedCountKey] = (GetOfflineUserRegistGuidedCount() + 1).ToString();
            _record.Save();
        }

        internal void SaveSerialNo(SerialNo serialNo)
        {
            RequireRecord();
            _record[SerialNoKey] = serialNo.ToString();
            _record.Save();
        }

        internal void SaveCustomerNo(string customerNo)
        {
            RequireRecord();
            _record[CustomerNoKey] = customerNo;
            _record.Save();
        }

        private void RequireRecord()
        {
            if (_record == null)
                throw new InvalidOperationException("製品の起動準備が済んでいません。");
        }

        private RegistryKey OpenModuleKey()
        {
            string path = _module.KeyPath.Substring(_module.KeyPath.IndexOf('\\') + 1);
            RegistryKey key = Registry.LocalMachine.OpenSubKey(path);
            if (key == null)
                throw new InvalidDataException("モジュールのレジストリキーがありません。" + path);
            return key;
        }
    }
}
