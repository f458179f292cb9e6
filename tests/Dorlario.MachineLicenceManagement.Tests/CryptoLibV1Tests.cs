/*
 * Generates V1 keys for machine 4711, customer "Acme", hardware id "HW-1" and permissions 5, and
 * checks them with CheckKey against a list of candidate hardware ids. The tests cover the fields a
 * valid key yields, the error code for each kind of mismatch, and the flag that skips the hardware
 * comparison.
 */
using System;

using Xunit;

namespace Dorlario.MachineLicenceManagement.Tests
{
    public class CryptoLibV1Tests
    {
        /// <summary>
        /// The key is made for "HW-1". The check still passes with "HW-0" listed first, so one
        /// matching entry in the list is enough.
        /// </summary>
        private static readonly string[] ThisMachine = { "HW-0", "HW-1" };

        private readonly CryptoLibV1 cryptoLib = new CryptoLibV1();

        private string GenerateKey(DateTime validUntil, string machineId = "4711") =>
            this.cryptoLib.GenerateKey("Acme", machineId, "HW-1", DateTime.Now, validUntil, 5);

        [Fact]
        public void CheckKey_GivesThePermissionBitsAndTheMonthsEnd()
        {
            var validUntil = DateTime.Now.AddMonths(2);

            var result = this.cryptoLib.CheckKey(this.GenerateKey(validUntil), "4711", ThisMachine, null);

            Assert.True(result.IsValid);
            Assert.Equal(5, result.LicensedProductId);
            // ValidUntil is rounded up to the last day of validUntil's month at midnight. For
            // example, any day in March 2027 gives 31 March 2027.
            Assert.Equal(new DateTime(validUntil.Year, validUntil.Month, DateTime.DaysInMonth(validUntil.Year, validUntil.Month)), result.ValidUntil);
            // The identifier joins month and permissions. A key valid into March with permissions
            // 5 gives "3-5".
            Assert.Equal($"{validUntil.Month}-5", result.Identifier);
        }

        [Fact]
        public void CheckKey_RefusesWhatDoesNotBelong()
        {
            var validUntil = DateTime.Now.AddMonths(2);
            var key = this.GenerateKey(validUntil);
            var identifier = $"{validUntil.Month}-5";
            // This replaces the character at index 30 with '0', or with '1' if it already was '0',
            // and keeps the rest. The key built with it differs from the original in that one
            // character only.
            var otherChecksum = (key[30] == '0' ? "1" : "0") + key.Substring(31);

            // A key cut to 29 characters is refused as InvalidKey, just like the key with the
            // changed character.
            Assert.Equal(LicenseValidationErrorCode.InvalidKey, this.cryptoLib.CheckKey(key.Substring(0, 29), "4711", ThisMachine, identifier).ErrorCode);
            Assert.Equal(LicenseValidationErrorCode.InvalidKey, this.cryptoLib.CheckKey(key.Substring(0, 30) + otherChecksum, "4711", ThisMachine, identifier).ErrorCode);
            Assert.Equal(LicenseValidationErrorCode.InvalidHardwareId, this.cryptoLib.CheckKey(key, "4711", new[] { "HW-2" }, identifier).ErrorCode);
            Assert.Equal(LicenseValidationErrorCode.InvalidMachineId, this.cryptoLib.CheckKey(key, "4712", ThisMachine, identifier).ErrorCode);

            var lastMonth = DateTime.Now.AddMonths(-1);
            // A key generated with an end in last month is refused as LicenseExpired.
            Assert.Equal(LicenseValidationErrorCode.LicenseExpired, this.cryptoLib.CheckKey(this.GenerateKey(lastMonth), "4711", ThisMachine, $"{lastMonth.Month}-5").ErrorCode);
        }

        [Fact]
        public void CheckKey_DoNotCheckHardwareId_SkipsTheHardwareMatch()
        {
            var validUntil = DateTime.Now.AddMonths(2);

            // The final true skips the hardware comparison, so "HW-2" passes where it failed with
            // InvalidHardwareId above.
            Assert.True(this.cryptoLib.CheckKey(this.GenerateKey(validUntil), "4711", new[] { "HW-2" }, $"{validUntil.Month}-5", true).IsValid);
        }
    }
}
