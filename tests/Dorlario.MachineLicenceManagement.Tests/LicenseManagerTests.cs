/*
 * Tests LicenseManager's test licences and its refusal of content that is no licence, counting the
 * .lic files in the shared test folder.
 */
using System;

using Dorlario.MachineLicenceManagement.Extensions;

using Xunit;

using static Dorlario.MachineLicenceManagement.LicenseSaveResult.LicenseSaveErrorCode;

namespace Dorlario.MachineLicenceManagement.Tests
{
    public class LicenseManagerTests : LicenceFolderTests
    {
        private readonly LicenseManager manager = new LicenseManager();

        [Fact]
        public void TestLicence_IsReported_AndTheThirdWithinThreeMonthsIsRefused()
        {
            var saved = this.manager.SaveLicense(this.manager.GetTestLicense(ProductIds.HRI));
            Assert.Equal(None, saved.ErrorCode);

            var info = this.manager.GetLicenseInfo(ProductIds.HRI);
            Assert.True(info.IsValid);
            // A test licence runs to RoundToEndOfNextMonth of now.
            Assert.Equal(DateTime.Now.RoundToEndOfNextMonth(), info.ValidUntil);

            Assert.Equal(None, this.manager.SaveLicense(this.manager.GetTestLicense(ProductIds.VSD)).ErrorCode);
            // A test licence for a second product is still saved. The third one, for VSP, is
            // refused with NumberOfTestLicencesExceeded and leaves the two files as they were.
            Assert.Equal(NumberOfTestLicencesExceeded, this.manager.SaveLicense(this.manager.GetTestLicense(ProductIds.VSP)).ErrorCode);
            Assert.Equal(2, StoredLicenceFiles().Length);
        }

        [Fact]
        public void SaveLicense_OfContentThatIsNoLicence_GivesInvalidKey()
        {
            // Text that is no licence gives InvalidKey, and nothing is written.
            Assert.Equal(InvalidKey, this.manager.SaveLicense("this is not a licence file").ErrorCode);
            Assert.Empty(StoredLicenceFiles());
        }
    }
}
