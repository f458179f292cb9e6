using System;
using System.IO;

using Xunit;

// The tests share one licence folder and its .licstore: they run one after the other.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Dorlario.MachineLicenceManagement.Tests
{
    /// <summary>
    /// Base of the tests that use the licence folder: one fresh folder for the test run
    /// (CustomLicencePath can be set once per process), emptied of .lic files after each test.
    /// </summary>
    public abstract class LicenceFolderTests : IDisposable
    {
        /// <summary>
        /// Static, so the folder is made once per process and shared by every derived test class.
        /// </summary>
        protected static readonly string LicenceFolder = UseFreshLicenceFolder();

        protected static readonly string HardwareIdOfThisMachine = new HardwareInformation().GetHardwareInfoV1(false);

        /// <summary>
        /// Runs after each test; only .lic files go, so .licstore is kept between tests.
        /// </summary>
        public virtual void Dispose()
        {
            foreach (var file in StoredLicenceFiles())
            {
                File.Delete(file);
            }
        }

        private static string UseFreshLicenceFolder()
        {
            // A new Guid gives a folder no earlier run has used.
            var folder = Path.Combine(Path.GetTempPath(), "mlm-tests-" + Guid.NewGuid().ToString("N"));
            LicenceRepository.CustomLicencePath = folder;
            Directory.CreateDirectory(folder);
            return folder;
        }

        protected static string[] StoredLicenceFiles() => Directory.GetFiles(LicenceFolder, "*.lic");

        /// <summary>
        /// Last day of the month at midnight, e.g. 10 Feb 2026 14:00 gives 28 Feb 2026 00:00.
        /// </summary>
        protected static DateTime MonthEnd(DateTime date) => new DateTime(date.Year, date.Month, DateTime.DaysInMonth(date.Year, date.Month));

        /// <summary>
        /// Stores a V1 licence for machine 4711, as the vendor's tooling makes it, and returns it.
        /// The file name holds customer and second: each licence of a test gets a customer of its own.
        /// </summary>
        protected static LicenceImport SaveV1Licence(string customer, int permissions, DateTime validUntil, string hardwareId = null)
        {
            // Valid from now; a null hardwareId stands for this machine.
            var key = new CryptoLibV1().GenerateKey(customer, "4711", hardwareId ?? HardwareIdOfThisMachine, DateTime.Now, validUntil, permissions);
            var licence = new LicenceImport { Customer = customer, maschid = "4711", Key = key };
            // Every stored licence must save without error, or the test stops here.
            Assert.Equal(LicenseSaveResult.LicenseSaveErrorCode.None, new LicenceRepository().SaveLicence(licence));
            return licence;
        }
    }
}
