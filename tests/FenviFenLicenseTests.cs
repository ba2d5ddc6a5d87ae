using System;
using System.Text;
using FenviFen.LicenseHandler;
using FenviFen.WebAPI;
using Xunit;

namespace Tests
{
    public class FenviFenLicenseTests
    {
        // Main.StartUI builds the licence from the LicenseKey and CompanyOrgNr settings and shows
        // the registration form when LicenseKey comes back empty.
        [Fact]
        public void EmptyKeyIsNoLicence()
        {
            var lic = new ISULicense("", "556677-8899");

            Assert.Equal("", lic.LicenseKey);
            Assert.False(lic.ValidLicense);
            Assert.Equal("Felaktigt format på licensnyckel", lic.ErrorMessage);
        }

        [Theory]
        [InlineData("12345-6789", "Felaktigt format på licensnyckel")]
        [InlineData("123456-789abc-def012-345678-9a", "Ogiltlig licensnyckel")]
        public void WrongFormatOrChecksumIsRefused(string key, string message)
        {
            var lic = new ISULicense(key, "556677-8899");

            Assert.Equal("", lic.LicenseKey);
            Assert.False(lic.ValidLicense);
            Assert.Equal(message, lic.ErrorMessage);
        }

        // Main.RegisterClient reads the "condition" header as base64 of a ClientConditionEnum
        // name and locks the till unless it is AllGood.
        [Fact]
        public void ConditionHeaderLocksUnlessEnabled()
        {
            Func<string, ClientConditionEnum> read = name => (ClientConditionEnum)Enum.Parse(typeof(ClientConditionEnum),
                Encoding.UTF8.GetString(Convert.FromBase64String(Convert.ToBase64String(Encoding.UTF8.GetBytes(name)))));

            Assert.Equal(ClientConditionEnum.AllGood, read("ClientEnable"));
            Assert.NotEqual(ClientConditionEnum.AllGood, read("ClientLockdown"));
        }
    }
}
