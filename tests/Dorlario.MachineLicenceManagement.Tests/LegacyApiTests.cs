/*
 * Tests the static CryptoLib and ObsoleteCryptoLib API against V1 licences in the shared test
 * folder. Each licence is saved under a customer name of its own; hardware ids differ only where
 * the test passes "OTHER-HARDWARE".
 */
using System;
using System.Collections;
using System.Linq;

using Xunit;

using Bits = Dorlario.MachineLicenceManagement.CryptoLib.LicenceBits.Bits;

namespace Dorlario.MachineLicenceManagement.Tests
{
    public class LegacyApiTests : LicenceFolderTests
    {
        /// <summary>
        /// The Codebreaker bit, 15, written as a raw value.
        /// </summary>
        private const int Codebreaker = 1 << 15;

        [Fact]
        public void CheckLicence_OrsThePermissions_AndReportsTheDaysToTheNearestEnd()
        {
            var nearestEnd = MonthEnd(DateTime.Now.AddMonths(1));
            // Ends at the end of next month, the nearer of the two ends.
            SaveV1Licence("Acme", 1 << (int)Bits.VSD, nearestEnd);
            SaveV1Licence("Other", 1 << (int)Bits.HRI, DateTime.Now.AddMonths(4));

            int permissions = CryptoLib.CheckLicence(out int remainingDays);

            // The permissions of all licences are ORed together.
            Assert.Equal(1 << (int)Bits.VSD | 1 << (int)Bits.HRI, permissions);
            // The days counted are those to the nearest end, not the farthest.
            Assert.Equal((nearestEnd - DateTime.Now).Days, remainingDays);
            Assert.True(CryptoLib.LicenceBits.IsOptionSet(Bits.HRI));
            Assert.False(CryptoLib.LicenceBits.IsOptionSet(Bits.VCH));
            // LicencedOptions turns the set bits into option texts in bit order. VSD's text is
            // "VarioSpeedDressing".
            Assert.Equal(new[] { "VarioSpeedDressing", "HRI" }, CryptoLib.LicencedOptions(new BitArray(new[] { permissions })));
        }

        [Fact]
        public void CheckLicence_WithoutLicences_ReportsNothing()
        {
            Assert.Equal(0, CryptoLib.CheckLicence(out int remainingDays));
            // With no licences, the permissions are 0 and the days are -1.
            Assert.Equal(-1, remainingDays);
        }

        [Fact]
        public void CheckLicenceKey_CountsCodebreakerOnlyFromALicenceForThisMachine()
        {
            SaveV1Licence("Acme", Codebreaker, DateTime.Now.AddMonths(2));
            SaveV1Licence("Other", Codebreaker | 1 << (int)Bits.VCH, DateTime.Now.AddMonths(2), "OTHER-HARDWARE");
            // Codebreaker is counted from this machine's licence. The other machine's licence
            // still adds VCH; its bits do not overlap, so the sum equals the OR.
            Assert.Equal(Codebreaker + (1 << (int)Bits.VCH), ObsoleteCryptoLib.CheckLicenceKey(out _));
        }

        [Fact]
        public void CheckLicenceKey_IgnoresCodebreakerFromAnotherMachine()
        {
            SaveV1Licence("Other", Codebreaker | 1 << (int)Bits.VCH, DateTime.Now.AddMonths(2), "OTHER-HARDWARE");
            // With only the foreign licence, Codebreaker is dropped and VCH stays.
            Assert.Equal(1 << (int)Bits.VCH, ObsoleteCryptoLib.CheckLicenceKey(out _));
        }

        [Fact]
        public void GetLicenceCollection_ListsTheValidLicencesFirst()
        {
            var otherMachine = SaveV1Licence("Other", 1 << (int)Bits.VCH, DateTime.Now.AddMonths(2), "OTHER-HARDWARE");
            var thisMachine = SaveV1Licence("Acme", 1 << (int)Bits.HRI, DateTime.Now.AddMonths(2));

            // The licence for this machine is listed first although it was saved second.
            Assert.Equal(new[] { thisMachine.Key, otherMachine.Key }, ObsoleteCryptoLib.GetLicenceCollection().Select(x => x.Key));
        }
    }
}
