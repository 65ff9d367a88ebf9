/*
 * Tests that UpdateInstallerRegistryWriter.WriteRegistry adds Segment, Required and Source to the
 * key that the module's installer created, found from module id 90011. A key without a Name counts
 * as an incomplete install: WriteRegistry then throws and writes no Source. The category key is
 * deleted before and after each test.
 */
using System;
using Microsoft.Win32;
using Obtato.YmUpdateBatch;
using Obtato.YmWorkflow.UpdateFireworks;
using Xunit;

namespace YmUpdateBatch.Tests
{
    public class UpdateInstallerRegistryWriterTests : IDisposable
    {
        private const string CategoryKey = @"Software\Obtato\Modules\YmUpdateBatchTest";
        /// <summary>
        /// The id 90011 padded to ten digits, the key WriteRegistry finds for Module().
        /// </summary>
        private const string ModuleKey = CategoryKey + @"\Module0000090011";

        public UpdateInstallerRegistryWriterTests()
        {
            Registry.LocalMachine.DeleteSubKeyTree(CategoryKey, false);
        }

        public void Dispose()
        {
            Registry.LocalMachine.DeleteSubKeyTree(CategoryKey, false);
        }

        // What the module's own installer leaves behind before the batch records the install.
        private static void RegisterInstalledModule(bool withName)
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(ModuleKey))
            {
                key.SetValue("Version", "1.0.0");
                key.SetValue("Category", "YmUpdateBatchTest");
                // Leaving Name out is what makes the install incomplete in the second test.
                if (withName)
                    key.SetValue("Name", "テストモジュール");
            }
        }

        private static UpdateModuleInfo Module()
        {
            return new UpdateModuleInfo { module_id = 90011, module_name = "テストモジュール", required = 1, segment = "C" };
        }

        [Fact]
        public void WritesSegmentRequiredAndSourceUnderTheModulesCategoryKey()
        {
            RegisterInstalledModule(true);

            UpdateInstallerRegistryWriter.WriteRegistry(Module());

            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(ModuleKey))
            {
                Assert.Equal("C", key.GetValue("Segment"));
                // Required comes from the module (1). Source is written as 1 here.
                Assert.Equal(1, key.GetValue("Required"));
                Assert.Equal(1, key.GetValue("Source"));
            }
        }

        [Fact]
        public void AnIncompleteInstallIsRefusedAndNothingIsWritten()
        {
            RegisterInstalledModule(false);

            // InvalidOperationException is thrown, and the key keeps no Source value.
            Assert.Throws<InvalidOperationException>(() => UpdateInstallerRegistryWriter.WriteRegistry(Module()));

            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(ModuleKey))
            {
                Assert.Null(key.GetValue("Source"));
            }
        }
    }
}
