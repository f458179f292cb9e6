using System;

namespace Dorlario.MachineLicenceManagement
{
    public class LicenseInfo : LicenseInfoBase
    {
        /// <summary>
        /// This returns the <see cref="ProductIds"/> enum value for the current product id of this license
        /// </summary>
        public ProductIds LicensedProductId
        {
            get
            {
                // Ids missing from ProductIds become Undefined rather than an unnamed enum value.
                if (!Enum.IsDefined(typeof(ProductIds), base.LicensedProductId))
                {
                    return ProductIds.Undefined;
                }
                return (ProductIds)base.LicensedProductId;
            }
        }

        /// <summary>
        /// This returns the raw int value for the license product id. Use this property instead of <see cref="LicensedProductId"/> if you have defined additional entries in <see cref="ProductIds"/>
        /// </summary>
        public int LicensedProductIdRawInt => base.LicensedProductId;

        public LicenseInfo(string licenseKey) : base(licenseKey)
        { }

        /// <summary>
        /// The base constructor only sets the key and MinValue dates, so every other value is
        /// copied here.
        /// </summary>
        public LicenseInfo(LicenseInfoBase licenseInfo) : base(licenseInfo.LicenseKey)
        {
            base.LicensedProductId = licenseInfo.LicensedProductId;
            ValidAfter = licenseInfo.ValidAfter;
            ValidUntil = licenseInfo.ValidUntil;
            MachineId = licenseInfo.MachineId;
            Identifier = licenseInfo.Identifier;
        }

        private TimeSpan RemainingValidTime
        {
            get
            {
                // An invalid or expired licence reports zero rather than a negative span.
                if (!IsValid)
                    return TimeSpan.Zero;
                return (ValidUntil - DateTime.Now);
            }
        }
    }
}
