/*
 * Checks the V3 key functions against one fixed day. ValidateKey must accept a key only with the
 * exact inputs it was made from, ExtractValidUntil must find the end date only inside the given
 * range, and both string encodings must give back their input.
 */
using System;

using Xunit;

namespace Dorlario.MachineLicenceManagement.Tests
{
    public class CryptoLibV3Tests
    {
        private static readonly DateTime Day = new DateTime(2026, 12, 24);

        private readonly CryptoLibV3 cryptoLib = new CryptoLibV3();

        [Fact]
        public void ValidateKey_AcceptsTheGeneratedKey_AndNothingElse()
        {
            var key = this.cryptoLib.GenerateKey("4711", "HW-1", Day, Day.AddMonths(3), 5);
            // Takes the key from index 20 on as a number and adds one modulo 100, formatted as two
            // digits. "99" becomes "00", so the new tail always differs.
            var otherChecksum = ((int.Parse(key.Substring(20)) + 1) % 100).ToString("D2");

            Assert.True(this.cryptoLib.ValidateKey(key, "4711", "HW-1", Day, Day.AddMonths(3), 5));
            // The same key with product 4 instead of 5 must be refused.
            Assert.False(this.cryptoLib.ValidateKey(key, "4711", "HW-1", Day, Day.AddMonths(3), 4));
            Assert.False(this.cryptoLib.ValidateKey(key.Substring(0, 20) + otherChecksum, "4711", "HW-1", Day, Day.AddMonths(3), 5));
        }

        [Fact]
        public void ExtractValidUntil_FindsTheDateWithinTheRange()
        {
            var key = this.cryptoLib.GenerateKey("4711", "HW-1", Day, Day, 5);

            Assert.Equal(Day, this.cryptoLib.ExtractValidUntil(key, "Acme", "4711", "HW-1", 5, Day.AddMinutes(-2), Day.AddMinutes(2)));
            // The range ends two minutes before Day, so no date is found and null is returned.
            Assert.Null(this.cryptoLib.ExtractValidUntil(key, "Acme", "4711", "HW-1", 5, Day.AddMinutes(-4), Day.AddMinutes(-2)));
        }

        [Fact]
        public void Encodings_RoundTrip()
        {
            // The data includes 250, a byte above 127.
            var data = new byte[] { 1, 2, 3, 250, 5, 6, 7, 8, 9, 10 };

            Assert.Equal("Dorlario-MLM", CryptoLibV3.DecodeString(CryptoLibV3.EncodeString("Dorlario-MLM")));
            Assert.Equal(data, this.cryptoLib.DecodeFromBase36(this.cryptoLib.EncodeToBase36(data)));
        }
    }
}
