using System;
using System.IO;
using Microsoft.Win32;

namespace YmActivate.Tests
{
    /// <summary>
    /// A product exe registered under HKLM\Software\Obtato\Modules for one test, removed afterwards.
    /// </summary>
    public sealed class RegisteredProduct : IDisposable
    {
        public const string Category = "YmActivateTests";

        static readonly Random random = new Random();

        // A module id of its own for each product, so that test runs side by side on one machine
        // (one Mono registry) do not meet.
        public RegisteredProduct()
        {
            long moduleId;
            lock (random)
                moduleId = 9900000000L + random.Next(0, 99999999);
            ModuleId = moduleId;
            Folder = Path.Combine(Path.GetTempPath(), "YmActivateTests_" + moduleId);
            Directory.CreateDirectory(Folder);
            ExePath = Path.Combine(Folder, "Product.exe");
            File.WriteAllText(ExePath, "");
            KeyPath = @"Software\Obtato\Modules\" + Category + @"\Module" + moduleId.ToString("D10");
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(KeyPath))
            {
                key.SetValue("Name", "テスト製品");
                key.SetValue("Category", Category);
                key.SetValue("ExePath", ExePath);
                key.SetValue("Product", "Kyuyo");
                key.SetValue("Generation", 14);
                key.SetValue("MajorVersion", 20);
                key.SetValue("Mutex", "YmActivateTests_" + moduleId);
                key.SetValue("Grades", "1:1234");
            }
            File.Delete(Obtato.IxroTo.BizLogic.ProductApp.LicenseRecord.GetPath(moduleId.ToString()));
        }

        /// <summary>Puts a registration number into the product's licence record, as setup leaves it.</summary>
        public void SetObtatoRegNo(string number)
        {
            var record = Obtato.IxroTo.BizLogic.ProductApp.LicenseRecord.Open(ModuleId.ToString())
                ?? Obtato.IxroTo.BizLogic.ProductApp.LicenseRecord.Create(ModuleId.ToString());
            record["ObtatoRegNo"] = number;
            record.Save();
        }

        public long ModuleId { get; private set; }
        public string Folder { get; private set; }
        public string ExePath { get; private set; }
        public string KeyPath { get; private set; }

        public void Dispose()
        {
            Registry.LocalMachine.DeleteSubKeyTree(KeyPath, false);
            File.Delete(Obtato.IxroTo.BizLogic.ProductApp.LicenseRecord.GetPath(ModuleId.ToString()));
            Directory.Delete(Folder, true);
        }
    }
}
