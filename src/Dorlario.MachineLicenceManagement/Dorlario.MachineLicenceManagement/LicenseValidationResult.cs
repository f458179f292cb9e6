using System;

namespace Dorlario.MachineLicenceManagement
{
    public class LicenseValidationResult : LicenseInfoBase
    {
        /// <summary>
        /// Returns <see cref="LicenseValidationErrorCode"/> code, describing what was wrong with the given license key
        /// </summary>
        public LicenseValidationErrorCode ErrorCode { get; private set; }

        /// <summary>
        /// Returns if the license is valid. This is
        /// <see langword="true"/> only if <see cref="ErrorCode"/> is <see cref="LicenseValidationErrorCode.None"/> and all other license properties state a valid license
        /// </summary>
        public override bool IsValid => base.IsValid && ErrorCode == LicenseValidationErrorCode.None;

        /// <summary>
        /// Failure result: product id 0, both dates DateTime.MinValue and an empty identifier.
        /// MachineId is left unset.
        /// </summary>
        internal LicenseValidationResult(string licenseKey, LicenseValidationErrorCode errorCode) : base(licenseKey)
        {
            ErrorCode = errorCode;
            LicensedProductId = 0;
            ValidAfter = DateTime.MinValue;
            ValidUntil = DateTime.MinValue;
            Identifier = string.Empty;
        }

        /// <summary>
        /// Success result. ErrorCode is None, so IsValid then depends only on the base class
        /// checks.
        /// </summary>
        internal LicenseValidationResult(
            string licenseKey, int licensedProductId, DateTime validFrom, DateTime validUntil, string machineId, string identifier) : base(licenseKey)
        {
            LicensedProductId = licensedProductId;
            ValidAfter = validFrom;
            ValidUntil = validUntil;
            MachineId = machineId;
            Identifier = identifier;
            ErrorCode = LicenseValidationErrorCode.None;
        }
    }
}
