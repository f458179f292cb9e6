/*
 * Checks CryptoLibV2 keys made for machine 4711 and "HW-1" with fixed dates, 15 Nov 2026 to 10 Feb
 * 2027. The tests cover how the dates are rounded, how a mismatch or a malformed key is reported,
 * and how LicenseInfo maps the raw product id to ProductIds.
 */
using System;

using Xunit;

namespace Dorlario.MachineLicenceManagement.Tests
{
    public class CryptoLibV2Tests
    {
        private readonly CryptoLibV2 cryptoLib = new CryptoLibV2();

        private string GenerateKey(int productId) =>
            this.cryptoLib.GenerateKey("Acme", "4711", "HW-1", new DateTime(2026, 11, 15), new DateTime(2027, 2, 10), productId);

        [Fact]
        public void CheckKey_GivesTheProductIdAndTheMonthRoundedDates()
        {
            var result = this.cryptoLib.CheckKey(this.GenerateKey(2), "4711", new[] { "HW-0", "HW-1" }, null);

            Assert.Equal(LicenseValidationErrorCode.None, result.ErrorCode);
            Assert.Equal(2, result.LicensedProductId);
            // The start is rounded down to the first of its month: 15 Nov 2026 gives 1 Nov 2026.
            Assert.Equal(new DateTime(2026, 11, 1), result.ValidAfter);
            // The end is rounded up to the last second of its month: 10 Feb 2027 gives 28 Feb 2027
            // 23:59:59.
            Assert.Equal(new DateTime(2027, 3, 1).AddSeconds(-1), result.ValidUntil);
            // Identifier is the hardware id from the list that matched.
            Assert.Equal("HW-1", result.Identifier);
        }

        [Theory]
        [InlineData("4712", "HW-1")]
        [InlineData("4711", "HW-2")]
        public void CheckKey_ForAnotherMachineOrHardware_GivesNoProduct(string machineId, string hardwareId)
        {
            // A wrong machine or hardware id does not give an error code here. It gives product id
            // -1.
            Assert.Equal(-1, this.cryptoLib.CheckKey(this.GenerateKey(2), machineId, new[] { hardwareId }, null).LicensedProductId);
        }

        [Theory]
        [InlineData("ABCDE-ABCDE")]
        [InlineData("ABCDE-ABCDE-ABCDE-ABCDE-XYZ-XYZ")]
        [InlineData(null)]
        public void CheckKey_OfAMalformedKey_GivesInvalidDate(string key)
        {
            // Too few groups, groups of the wrong length, and null all give InvalidDate.
            Assert.Equal(LicenseValidationErrorCode.InvalidDate, this.cryptoLib.CheckKey(key, "4711", new[] { "HW-1" }, null).ErrorCode);
        }

        [Theory]
        [InlineData(2, ProductIds.HRI)]
        [InlineData(1234, ProductIds.Undefined)]
        public void LicenseInfo_MapsTheProductIdToProductIds(int productId, ProductIds expected)
        {
            var info = new LicenseInfo(this.cryptoLib.CheckKey(this.GenerateKey(productId), "4711", new[] { "HW-1" }, null));

            Assert.Equal(expected, info.LicensedProductId);
            // An id with no ProductIds member maps to Undefined, while the raw value 1234 stays in
            // LicensedProductIdRawInt.
            Assert.Equal(productId, info.LicensedProductIdRawInt);
        }
    }
}
