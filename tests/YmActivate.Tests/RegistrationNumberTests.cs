/*
 * Checks how numbers are validated and stored. ObtatoRegNo's check-digit and length rules,
 * CodeUtility.SplitCode's blocks and RegistNumbers' writes of serial and account numbers into a
 * ProductInfo are each tested. The ProductInfo is built for a temporary registered product.
 */
using System;
using Obtato.IxroTo.BizLogic.ProductApp;
using Obtato.IxroTo.BizLogic.Registration;
using Obtato.YmUtil.Toolkit;
using Xunit;

namespace YmActivate.Tests
{
    public class RegistrationNumberTests
    {
        [Fact]
        public void ObtatoRegNo_AcceptsWellFormedNumber_AndRejectsBadCheckDigitOrLength()
        {
            // Spaces are accepted. Changing only the last digit, dropping to 15 digits or putting
            // in a letter each fail.
            Assert.True(ObtatoRegNo.CheckAllTableSource("1234 0512 3456 7898"));
            Assert.False(ObtatoRegNo.CheckAllTableSource("1234051234567890"));
            Assert.False(ObtatoRegNo.CheckAllTableSource("123405123456789"));
            Assert.False(ObtatoRegNo.CheckAllTableSource("12340512345678A8"));
            // Parse signals the same bad check digit by throwing FormatException rather than
            // returning false.
            Assert.Throws<FormatException>(() => ObtatoRegNo.Parse("1234051234567890"));
        }

        // The telephone and other-computer pages call SplitCode(id, 5, 7) and join five blocks.
        [Fact]
        public void SplitCode_AsTheOfflinePagesCallIt_GivesFiveBlocksOfSeven()
        {
            string id = "12345678901234567890123456789012345";

            string[] blocks = CodeUtility.SplitCode(id, 5, 7);

            // The 35 characters split evenly into five blocks of seven.
            Assert.Equal(new[] { "1234567", "8901234", "5678901", "2345678", "9012345" }, blocks);
        }

        [Fact]
        public void RegistSerialNo_StoresWellFormedNumber_AndRejectsBadCheckDigit()
        {
            using (var product = new RegisteredProduct())
            {
                var info = new ProductInfo(product.ExePath);
                info.StartupProduct();

                // A bad number stores nothing, so SerialNo stays null.
                Assert.Throws<FormatException>(() => RegistNumbers.RegistSerialNo(info, "12345678900"));
                Assert.Null(info.SerialNo);

                RegistNumbers.RegistSerialNo(info, "12345678903");
                // Reload reads the product back, so the check shows that the number was saved, not
                // just set in memory.
                info.Reload();
                Assert.Equal("12345678903", info.SerialNo.ToString());
            }
        }

        [Fact]
        public void RegistAccountNo_RejectsNumberThatIsNotSevenDigits()
        {
            using (var product = new RegisteredProduct())
            {
                var info = new ProductInfo(product.ExePath);
                // Six digits are refused; the leading zeros of the accepted value are kept, since
                // it is stored as a string.
                Assert.Throws<FormatException>(() => RegistNumbers.RegistAccountNo(info, "123456"));
                Assert.Null(info.AccountInfo);

                RegistNumbers.RegistAccountNo(info, "0012345");
                Assert.Equal("0012345", info.AccountInfo.CustomerNo);
            }
        }
    }
}
