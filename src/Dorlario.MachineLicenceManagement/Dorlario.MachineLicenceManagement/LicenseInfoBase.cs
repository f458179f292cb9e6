using System;

namespace Dorlario.MachineLicenceManagement
{
    public abstract class LicenseInfoBase
    {
        /// <summary>
        /// Returns the licensekey, this object was "created" with
        /// </summary>
        public string LicenseKey { get; }

        /// <summary>
        /// Returns the id of the product, this license key is valid for
        /// </summary>
        public int LicensedProductId { get; protected set; }

        /// <summary>
        /// Returns the date after which this license is valid
        /// </summary>
        public DateTime ValidAfter { get; protected set; }

        /// <summary>
        /// Returns the date until this license is valid
        /// </summary>
        public DateTime ValidUntil { get; protected set; }

        /// <summary>
        /// Returns if the license is valid
        /// </summary>
        public virtual bool IsValid => GetIsValid();

        /// <summary>
        /// Returns the machine id for which this license is valid
        /// </summary>
        public string MachineId { get; protected set; }

        /// <summary>
        /// Returns the identifier of the license provider, who issued this license
        /// </summary>
        public string Identifier { get; protected set; }

        public LicenseInfoBase(string licenseKey)
        {
            LicenseKey = licenseKey;
            // MinValue means "not set"; IsValid stays false until a derived class sets both dates.
            ValidAfter = DateTime.MinValue;
            ValidUntil = DateTime.MinValue;
        }

        /// <summary>
        /// Valid only when both dates are set and local time lies between ValidAfter and
        /// ValidUntil, bounds included. This is checked again on every read of IsValid.
        /// </summary>
        private bool GetIsValid()
        {
            if (ValidUntil == DateTime.MinValue)
                return false;
            if (ValidAfter == DateTime.MinValue)
                return false;
            if (ValidUntil < DateTime.Now)
                return false;
            if (ValidAfter > DateTime.Now)
                return false;
            if (ValidAfter > ValidUntil)
                return false;
            return true;
        }
    }
}
