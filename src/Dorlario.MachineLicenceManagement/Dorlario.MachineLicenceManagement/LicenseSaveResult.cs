/*
 * Pairs the licence data of a LicenseInfoBase, copied through the LicenseInfo constructor, with a
 * code for how saving it went: None is 0 and every failure code is negative.
 */
namespace Dorlario.MachineLicenceManagement
{
    public class LicenseSaveResult : LicenseInfo
    {
        public enum LicenseSaveErrorCode
        {
            None = 0,
            InvalidKey = -1,
            InvalidHardwareId = -2,
            InvalidMachineId = -3,
            InvalidDate = -4,
            UndefinedError = -99,
            NumberOfTestLicencesExceeded = -100,
            ExceptionInSaveToFile = -101,
        }

        /// <summary>
        /// Returns <see cref="LicenseSaveErrorCode"/> code, describing the error that occured during saving
        /// </summary>
        public LicenseSaveErrorCode ErrorCode { get; private set; }

        /// <summary>
        /// This constructor is the only place ErrorCode is set.
        /// </summary>
        public LicenseSaveResult(LicenseInfoBase licenseInfo, LicenseSaveErrorCode errorCode) : base(licenseInfo)
        {
            ErrorCode = errorCode;
        }
    }
}
