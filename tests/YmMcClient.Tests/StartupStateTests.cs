/*
 * Checks how StartupState turns command-line switches into a StartupReason and, for a product
 * start, into a product code taken from a code table.
 */
using Obtato.MessageCenter.Client;
using Xunit;

namespace YmMcClient.Tests
{
    // The switches that 016 (MessageCenterStarter: "/S:PRODUCT[:id]") and the OS start-up entry send.
    public class StartupStateTests
    {
        /// <summary>
        /// Switches match without regard to case. /SUPPORTSERVICE wins over an earlier /LOGON.
        /// /S:PRODUCT with no id gives None, and none of these cases carries a product code.
        /// </summary>
        [Theory]
        [InlineData(new string[0], StartupReason.None)]
        [InlineData(new[] { "/logon" }, StartupReason.Logon)]
        [InlineData(new[] { "/LOGON", "/SUPPORTSERVICE" }, StartupReason.SupportService)]
        [InlineData(new[] { "/DATAOPEN" }, StartupReason.DataOpen)]
        [InlineData(new[] { "/DATAOPEN", "LOCAL", "OLRENKEI" }, StartupReason.DataOpen_OLRenkei)]
        [InlineData(new[] { "/S:PRODUCT" }, StartupReason.None)]
        public void ReasonComesFromTheFirstMatchingSwitch(string[] args, StartupReason expected)
        {
            var state = new StartupState(args);

            Assert.Equal(expected, state.Reason);
            Assert.False(state.HasProductCode());
        }

        [Fact]
        public void ProductStartMapsTheIdToTheCodeTable()
        {
            // The id is mapped and not copied through: 1209 becomes 1206, while 3172 maps to
            // itself even when the switch is given in lower case.
            Assert.Equal(1206, new StartupState(new[] { "/S:PRODUCT:1209" }).ProductCode);
            Assert.Equal(3172, new StartupState(new[] { "/s:product:3172" }).ProductCode);

            // An id missing from the table still gives the Product reason, but without a code.
            var unknown = new StartupState(new[] { "/S:PRODUCT:9999" });
            Assert.Equal(StartupReason.Product, unknown.Reason);
            Assert.False(unknown.HasProductCode());
        }
    }
}
