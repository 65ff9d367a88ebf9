/*
 * Tests UpdateModuleContainer, the list behind the module chooser, for the test product with user
 * segment C. Container builds the container the way the view model does and runs
 * InitializeSelection. The tests check which modules start ticked, how installed and uninstalled
 * modules are split, and that a module hidden in the display settings stays hidden in the next
 * container through the saved list.
 */
using System.Linq;
using Obtato.IxroTo.BizLogic.OnlineUpdate;
using Obtato.IxroTo.BizLogic.Client;
using Obtato.YmUpdate;
using Obtato.YmUpdate.Model;
using Obtato.YmWorkflow.UpdateFireworks;
using Xunit;

namespace YmUpdate.Tests
{
    public class UpdateModuleContainerTests : System.IDisposable
    {
        private readonly TestProduct product = new TestProduct();

        public void Dispose()
        {
            product.Dispose();
        }

        private static UpdateModuleInfo Module(long id, string segment, int required)
        {
            // The name is "モジュール" plus the id, so modules can be told apart by name.
            return new UpdateModuleInfo { module_id = id, module_name = "モジュール" + id, segment = segment, required = required };
        }

        // The list the chooser window is built from, as UpdateModuleViewModel builds it.
        private UpdateModuleContainer Container(params UpdateModuleInfo[] modules)
        {
            var context = new FireworkContext(FireworkMode.OnlineUpdate, ClientInfo.Instance, product.Info)
            {
                UserSegment = Segment.C,
                UpdateList = new UpdateList(modules),
            };
            // The predicate accepts every module, so only segment, required value and install
            // state decide what the tests see.
            var container = new UpdateModuleContainer(context.ToUpdateModuleCollection(), product.Info, (value, module) => true);
            // Ticks the starting selection for segment C.
            container.InitializeSelection(context.UserSegment);
            return container;
        }

        [Fact]
        public void RequiredModulesTheUserMayInstallAreTickedAndOthersAreNot()
        {
            // 91001 (segment C, required 1) is ticked. 91002 (segment C, required 0) is not. 91003
            // (segment A, required 1) is not, because it belongs to another segment. 91004 (no
            // segment, required 2) is ticked.
            var container = Container(Module(91001, "C", 1), Module(91002, "C", 0), Module(91003, "A", 1), Module(91004, null, 2));

            Assert.Equal(new long[] { 91001, 91004 }, container.Uninstalled.Where(m => m.IsSelected).Select(m => m.module_id));
        }

        [Fact]
        public void AVersionUpProductIsTickedAloneEvenBesideRequiredModules()
        {
            // With a segment M module present, only that module is ticked, and the required
            // segment C module 91001 is left unticked.
            var container = Container(Module(91001, "C", 1), Module(91005, "M", 0));

            Assert.Equal(new long[] { 91005 }, container.Uninstalled.Where(m => m.IsSelected).Select(m => m.module_id));
        }

        [Fact]
        public void InstalledModulesAreListedApartFromTheUninstalledOnes()
        {
            // 90000 is the id under which TestProduct registered the product, so it counts as
            // installed and appears only in Installed.
            var container = Container(Module(90000, "C", 1), Module(91002, "C", 0));

            Assert.Equal(new long[] { 91002 }, container.Uninstalled.Select(m => m.module_id));
            Assert.Equal(new long[] { 90000 }, container.Installed.Select(m => m.ModuleId));
        }

        // Hiding a module in the display settings (EditDisplayListWindow's OK) is saved for the
        // product and still holds when the chooser opens again.
        [Fact]
        public void AModuleHiddenInTheDisplaySettingsStaysHiddenNextTime()
        {
            var first = Container(Module(91002, "C", 0), Module(91006, "C", 0));
            EditableDisplayModuleInfo editable = first.Editable.Single(m => m.Module.module_id == 91006);
            editable.IsVisible = false;
            // Commit applies the visibility change, and SaveHiddenState then writes the product's
            // hidden list to its file.
            editable.Commit();
            first.SaveHiddenState();

            // A second container reads the saved list. 91006 is missing from Uninstalled but is
            // still in Editable, marked as not visible.
            var next = Container(Module(91002, "C", 0), Module(91006, "C", 0));

            Assert.Equal(new long[] { 91002 }, next.Uninstalled.Select(m => m.module_id));
            Assert.False(next.Editable.Single(m => m.Module.module_id == 91006).IsVisible);
        }
    }
}
