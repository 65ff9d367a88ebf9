/*
 * Shared state that a run of update steps reads and fills. The server lists, user segment and URL
 * list are set from outside, and the context derives from them whether urgent modules are pending,
 * their message and the online module version. It also writes per-product values under
 * HKCU\Software\Obtato\OnlineUpdate\<module definition ID>.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Win32;
using Obtato.IxroTo.BizLogic.Client;
using Obtato.IxroTo.BizLogic.OnlineUpdate;
using Obtato.IxroTo.BizLogic.ProductApp;
using Obtato.YmServer;
using Obtato.YmWorkflow.Services;

namespace Obtato.YmWorkflow.UpdateFireworks
{
    /// <summary>
    /// 一連のアップデート処理(花火)が共有する状態です。
    /// </summary>
    public class FireworkContext
    {
        /// <summary>タイムスタンプを保存するキー(HKCU)</summary>
        public const string TimestampKeyPath = @"Software\Obtato\OnlineUpdate";

        public FireworkContext(FireworkMode mode, ClientInfo client, ProductInfo product)
        {
            Mode = mode;
            Client = client;
            Product = product;
            Settings = new FireworkSettings();
            // Only in UrgencyUpdate mode does construction do this work, so its exceptions surface
            // from the constructor; other modes start with the lists null.
            if (mode == FireworkMode.UrgencyUpdate)
                new UpdateListFireworks().Fire(this);
        }

        public FireworkMode Mode { get; private set; }
        public ClientInfo Client { get; private set; }
        public ProductInfo Product { get; private set; }
        public FireworkSettings Settings { get; private set; }

        /// <summary>ライセンス確認の結果</summary>
        public CheckResult CheckResult { get; set; }
        /// <summary>自己アップデートリスト</summary>
        public SelfUpdateList SelfUpdateList { get; set; }
        /// <summary>更新リスト</summary>
        public UpdateList UpdateList { get; set; }
        /// <summary>利用者の契約ランク</summary>
        public Segment UserSegment { get; set; }
        /// <summary>業務 URL</summary>
        public UrlList UrlList { get; set; }

        /// <summary>処理中に起きた例外</summary>
        public Exception Error { get; set; }

        public bool HasError
        {
            get { return Error != null; }
        }

        /// <summary>処理が中断されたかどうか</summary>
        public bool IsAborted { get; private set; }

        /// <summary>
        /// The flag is one-way: nothing clears it, and AsyncFireworksRunner checks it before each
        /// step.
        /// </summary>
        public void Abort()
        {
            IsAborted = true;
        }

        /// <summary>
        /// オンラインアップデートモジュールのバージョン(自己アップデートがあればそのバージョン、
        /// なければ YmWorkflow.dll と同じフォルダの YmUpdate.exe のバージョン)
        /// </summary>
        public Version OnlineVersion
        {
            get
            {
                if (HasSelfUpdateResult())
                    return new Version(SelfUpdateList.Modules.First().version);
                string folder = Path.GetDirectoryName(typeof(FireworkContext).Assembly.Location);
                // Reads the assembly version of the file next to this assembly's own file; a
                // missing YmUpdate.exe throws.
                return AssemblyName.GetAssemblyName(Path.Combine(folder, "YmUpdate.exe")).Version;
            }
        }

        /// <summary>
        /// 緊急の更新プログラムがあるかどうか。未導入で利用者の契約ランクの緊急モジュールがあれば true です。
        /// </summary>
        public bool IsUrgencyUpdate
        {
            // Recomputed on every read from the current UpdateList and UserSegment.
            get { return UrgentModules.Any(); }
        }

        /// <summary>未導入で利用者の契約ランクの緊急モジュール(003 の通知と同じ数え方)</summary>
        private IEnumerable<UpdateModuleInfo> UrgentModules
        {
            // A fresh collection is built on every enumeration; a module counts only when its
            // Segment equals UserSegment and IsUrgent is set.
            get { return ToUpdateModuleCollection().ToUninstallModules().UpdateModules.Where(m => m.Segment == UserSegment && m.IsUrgent); }
        }

        /// <summary>緊急の更新プログラムの案内文(ない場合は null)</summary>
        public string UrgencyMessage
        {
            get
            {
                if (!IsUrgencyUpdate)
                    return null;
                // Names are joined one per line with Environment.NewLine; UrgentModules is
                // enumerated again here after the IsUrgencyUpdate check.
                return string.Join(Environment.NewLine, UrgentModules.Select(m => m.module_name).ToArray());
            }
        }

        public bool HasSelfUpdateResult()
        {
            return SelfUpdateList != null && SelfUpdateList.Modules.Count > 0;
        }

        public int GetAccountNo()
        {
            // Returns 0 when the product has no account info or the number is unset; otherwise
            // returns the number cast to int.
            return Product.AccountInfo != null && Product.AccountInfo.Number.HasValue ? (int)Product.AccountInfo.Number.Value : 0;
        }

        /// <summary>更新リストを製品のモジュールコレクションにします。</summary>
        public ProductModuleCollection ToUpdateModuleCollection()
        {
            var collection = new ProductModuleCollection(Product, UserSegment);
            if (UpdateList != null)
                collection.AddUpdateModules(UpdateList.Modules);
            return collection;
        }

        /// <summary>手動要求の業務 URL を取得します。</summary>
        public UrlList GetUrlList()
        {
            return GetUrlList(BizGroup.ManualRequest);
        }

        /// <summary>業務 URL を取得して UrlList に記録します。</summary>
        public UrlList GetUrlList(BizGroup group)
        {
            // Fetches the COUIF04020 URL from UpdateServer and replaces any earlier UrlList with a
            // new one; the returned object is the one stored.
            UrlList = new UrlList { COUIF04020 = UpdateServer.GetModuleUrl("COUIF04020") };
            return UrlList;
        }

        /// <summary>未導入の緊急モジュールがあるかどうかを、製品が読めるように保存します。</summary>
        public void SaveUrgencyUpdateFlag(bool isUrgencyUpdate)
        {
            // For product ID 12 this writes the DWORD UrgencyUpdate, 1 or 0, under
            // HKCU\Software\Obtato\OnlineUpdate\12, creating the key if needed.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(TimestampKeyPath + "\\" + Product.ModuleDefInfo.ID))
            {
                key.SetValue("UrgencyUpdate", isUrgencyUpdate ? 1 : 0, RegistryValueKind.DWord);
            }
        }

        public void SaveCheckLicenseTimestamp()
        {
            SaveTimestamp("CheckLicense");
        }

        public void SaveGetUpdateListTimestamp(bool hasSelfUpdate)
        {
            // Runs with a self-update keep their own timestamp value, GetUpdateListSelfUpdate,
            // separate from GetUpdateList.
            SaveTimestamp(hasSelfUpdate ? "GetUpdateListSelfUpdate" : "GetUpdateList");
        }

        private void SaveTimestamp(string name)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(TimestampKeyPath + "\\" + Product.ModuleDefInfo.ID))
            {
                // Stored as a string in the round-trip "o" format of local time, including the
                // offset, under the same per-product key.
                key.SetValue(name, DateTime.Now.ToString("o"));
            }
        }
    }
}
