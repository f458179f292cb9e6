/*
 * Tests how LicenceRepository keeps the folder: one file per key, deletion by key, and the
 * identifier that CheckLicence writes to .licstore for later reads.
 */
using System;
using System.IO;
using System.Linq;

using Xunit;

namespace Dorlario.MachineLicenceManagement.Tests
{
    public class LicenceRepositoryTests : LicenceFolderTests
    {
        [Fact]
        public void SavedLicence_IsFound_ItsDuplicateDeleted_AndDeletedByKey()
        {
            var licence = SaveV1Licence("Acme", 5, DateTime.Now.AddMonths(2));
            var repository = new LicenceRepository();
            // A second file with the same key under another name.
            repository.SaveToFile(licence, Path.Combine(LicenceFolder, "copy.lic"));

            Assert.Equal(licence.Key, repository.GetLicences().Single().Key);
            // After GetLicences only one .lic file is left, so reading removes the duplicate.
            Assert.Single(StoredLicenceFiles());

            repository.DeleteLicence(licence.Key);
            Assert.Empty(repository.GetLicences());
            Assert.Empty(StoredLicenceFiles());
        }

        [Fact]
        public void IdentifierFoundByCheckLicence_IsKeptInLicstore_ForTheNextRead()
        {
            var validUntil = DateTime.Now.AddMonths(2);
            SaveV1Licence("Acme", 9, validUntil);
            // A freshly saved licence has no identifier yet.
            Assert.Null(new LicenceRepository().GetLicences().Single().Identifier);

            CryptoLib.CheckLicence(out _);

            Assert.Equal($"{validUntil.Month}-9", new LicenceRepository().GetLicences().Single().Identifier);
            // CheckLicence stores "month-permissions", here with 9, as "=" plus the value in
            // .licstore, and a new repository reads it back.
            Assert.Contains($"={validUntil.Month}-9", File.ReadAllText(Path.Combine(LicenceFolder, ".licstore")));
        }
    }
}
