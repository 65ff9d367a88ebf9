/*
 * Registers a throwaway product for the update tests. It writes an empty exe into a new temp
 * folder, creates its module key with ProductID 90000, and then builds the ProductInfo from that.
 * Unregister deletes only the registry key; Dispose also deletes the product's hidden-module list
 * and the folder.
 */
using System;
using System.IO;
using Microsoft.Win32;
using Obtato.IxroTo.BizLogic.ProductApp;
using Obtato.YmUtil.Toolkit;

namespace YmUpdate.Tests
{
    // A product installed on this machine as the update programs find one: its exe and its module
    // key under HKLM\Software\Obtato\Modules\<category>. Dispose removes both and its hidden list.
    internal sealed class TestProduct : IDisposable
    {
        public const string Category = "YmUpdateTest";
        private const string CategoryKey = @"Software\Obtato\Modules\" + Category;
        private readonly string folder;

        public TestProduct()
        {
            // Clears any category key left by an earlier run that was cut short, so only the
            // module written below is found.
            Registry.LocalMachine.DeleteSubKeyTree(CategoryKey, false);
            folder = Path.Combine(Path.GetTempPath(), "YmUpdateTest" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            ExePath = Path.Combine(folder, "Product.exe");
            File.WriteAllText(ExePath, "");
            // The key name holds the product's id padded to ten digits, Module0000090000, which
            // matches the ProductID value written below.
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(CategoryKey + @"\Module0000090000"))
            {
                key.SetValue("Name", "テスト製品");
                key.SetValue("Category", Category);
                key.SetValue("Version", "1.0.0");
                key.SetValue("ExePath", ExePath);
                key.SetValue("ProductID", 90000);
            }
            // Built after the key exists, so ProductInfo can find the product for this exe.
            Info = new ProductInfo(ExePath);
        }

        public string ExePath { get; private set; }

        public ProductInfo Info { get; private set; }

        public void Unregister()
        {
            Registry.LocalMachine.DeleteSubKeyTree(CategoryKey, false);
        }

        public void Dispose()
        {
            Unregister();
            // The hidden-module list is named after product 90000. It is written when hidden state
            // is saved, as in UpdateModuleContainerTests, so it is removed here to keep it from
            // reaching the next test.
            File.Delete(Path.Combine(FilePath.GetObtatoAppDataDir("OnlineUpdate"), "HiddenModules_90000.xml"));
            Directory.Delete(folder, true);
        }
    }
}
