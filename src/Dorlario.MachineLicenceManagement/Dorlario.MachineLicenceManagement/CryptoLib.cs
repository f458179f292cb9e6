/*
 * Combines all stored licences into one 32-bit permission mask. CheckLicence reads licences from
 * LicenceRepository, validates each key through CryptoLibV1 against this machine's possible
 * hardware serials, ORs the permission bits of those that pass and tracks the days left per bit.
 * LicenceBits reads single bits of that mask. LicencedOptions and OptionsTexte turn set bits into
 * display names, using the same bit numbers as LicenceBits.Bits.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Dorlario.MachineLicenceManagement
{
    [Obsolete("Use LicenseManager class")]
    public static class CryptoLib
    {
        #region Cpu/Hardware Serial

        [Obsolete("This has moved to HardwareInformation class")]
        public static string GetCpuSerialNo(bool generateNew = false)
        {
            // Builds the serial from HardwareInformation.GetHardwareInfoV2, encoded as a Base64
            // string.
            var hi = new HardwareInformation();
            return hi.GetHardwareInfoV2().ToBase64String();
        }

        #endregion

        /// <summary>
        /// Each constant equals the matching Bits value, so either one can index the mask returned
        /// by CheckLicence.
        /// </summary>
        public static class LicenceBits
        {
            public const int HRI = 2;
            public const int HRIexpert = 5;
            public const int FeedLimiter = 6;
            public const int HRIraw = 9;
            public const int Codebreaker = 15;

            /// <summary>
            /// prüft anhand der gegebenen Bedingungen, ob die entsprechende Lizenz freigegeben ist
            /// </summary>
            /// <param name="bit"></param>
            /// <returns></returns>
            public static bool IsOptionSet(Bits bit)
            {
                // Runs the full CheckLicence pass on every call, reading and validating all stored
                // licences, and throws away the remaining days. The BitArray built over one int
                // has 32 bits, so Get throws for any bit number outside 0 to 31.
                var t = CheckLicence(out int p);
                var ba = new BitArray(new[] { t });

                return ba.Get((int)bit);
            }

            /// <summary>
            /// Reads one bit of a mask that was already computed and does not touch the licence
            /// store; for example, permissions 36 (binary 100100) returns true for bitNo 2 or 5.
            /// </summary>
            public static bool IsOptionSet(int permissions, int bitNo)
            {
                var ba = new BitArray(new[] { permissions });

                return ba.Get(bitNo);
            }

            public enum Bits
            {
                VSD = 0,
                VSP = 1,
                HRI = 2,
                VCH = 3,
                AsymmGear = 4,
                HRIExpert = 5,
                FeedLimiter = 6,
                ClosedLoop = 7,
                ToolManagement = 8,
                HRIraw = 9,
                OPCUA = 10,
                GearCalculator = 11,
                Codebreaker = 15,
            }
        }

        #region KeyCheck

        /// <summary>
        /// Same as the overload below with the MAC check on; the list of accepted licences is
        /// dropped.
        /// </summary>
        [Obsolete("Use LicenseManager class")]
        public static int CheckLicence(out int remainingDays)
        {
            return CheckLicence(out remainingDays, out _);
        }

        /// <summary>
        /// Returns the OR of the permission bits of every licence that passes CheckLicence(lic,
        /// noMacCheck). remainingDays is the smallest value, over set bits, of the longest validity
        /// any licence gives that bit. It is -1 when no licence passes and int.MaxValue when the
        /// passing licences grant no bit.
        /// </summary>
        [Obsolete("Use LicenseManager class")]
        public static int CheckLicence(out int remainingDays, out List<LicenceImport> licenceImports, bool noMacCheck = false)
        {
            remainingDays = int.MaxValue;
            licenceImports = new List<LicenceImport>();

            var licenceRP = new LicenceRepository();
            var licences = licenceRP.GetLicences();

            // Holds one slot per bit, with -1 meaning no accepted licence grants that bit yet;
            // slots are added one per index, so index i stays aligned with bit i.
            var remainingPerBit = new List<int>(32);

            foreach (var licence in licences)
            {
                var newLicence = CheckLicence(licence, noMacCheck);

                if (newLicence != null)
                {
                    licenceImports.Add(newLicence);

                    for (int i = 0; i < newLicence.permissions.Count; i++)
                    {
                        if (remainingPerBit.Count < newLicence.permissions.Count)
                            remainingPerBit.Add(-1);

                        if (newLicence.permissions[i])
                        {
                            // Keeps the later expiry for each bit. If licence A grants bits 0 and
                            // 2 for 10 days and licence B grants bit 2 for 30 days, bit 0 ends at
                            // 10 and bit 2 at 30, so remainingDays becomes 10.
                            if (remainingPerBit[i] != -1)
                            {
                                if ((newLicence.validDate - DateTime.Now).Days <= remainingPerBit[i])
                                    continue;
                            }

                            remainingPerBit[i] = (newLicence.validDate - DateTime.Now).Days;
                        }
                    }
                }
            }

            // With no licences remainingPerBit stays empty, so the -1 set here survives the
            // minimum loop below.
            if (licenceImports.Count == 0)
            {
                remainingDays = -1;
            }

            foreach (var days in remainingPerBit)
            {
                if (days == -1) continue;

                if (days < remainingDays)
                {
                    remainingDays = days;
                }
            }

            var permissions = new BitArray(32);
            foreach (var l in licenceImports.Select(x => x.permissions))
            {
                int[] i = new int[1];
                l.CopyTo(i, 0);
                // Goes through an int and its bytes so that b has 32 bits like permissions, which
                // Or needs to avoid an exception; Or changes permissions in place.
                var b = new BitArray(BitConverter.GetBytes(i[0]));

                permissions = permissions.Or(b);
            }

            // Without the MAC check the Codebreaker bit is cleared, whatever the licences grant.
            if (noMacCheck)
                permissions.Set(LicenceBits.Codebreaker, false);

            // Packs the 32 bits back into one int; if bit 31 is set, the result is negative.
            var ret = new int[1];
            permissions.CopyTo(ret, 0);

            return ret[0];
        }

        /// <summary>
        /// Validates one stored licence. It returns a new LicenceImport holding the decoded expiry,
        /// identifier and permission bits, or null when lic is null or the key fails; a test
        /// licence that fails is also deleted from the registry.
        /// </summary>
        [Obsolete("Use LicenseManager class")]
        public static LicenceImport CheckLicence(LicenceImport lic, bool noMacCheck)
        {
            if (lic == null)
            {
                return null;
            }

            var hwInfo = new HardwareInformation();
            var licenceRP = new LicenceRepository();

            // These are the serials of this machine that CheckKey tests the key against below.
            var validOptions = hwInfo.GetPossibleSerials(false, false);

            var permissions = 0;
            var identifier = lic.Identifier;

            var validDate = new DateTime();

            //check if this key is valid
            var keyCheckResult = ((ICryptoLib)new CryptoLibV1()).CheckKey(lic.Key, lic.maschid, validOptions, identifier, noMacCheck);
            identifier = keyCheckResult.Identifier;
            permissions = keyCheckResult.LicensedProductId;
            validDate = keyCheckResult.ValidUntil;

            // Accepts the licence only when the error code is 0 and IsValid holds; the Filename
            // and Location of lic are not carried into the result.
            if (keyCheckResult.ErrorCode == 0 && keyCheckResult.IsValid)
            {
                //yes the license is valid

                var retVal = new LicenceImport
                {
                    validDate = validDate,
                    Key = lic.Key,
                    IsTestLicence = lic.IsTestLicence,
                    maschid = lic.maschid,
                    Identifier = identifier,
                    permissions = new BitArray(new[] { permissions }),
                    Customer = lic.Customer
                };
                // CheckKey may return a different identifier. It is written back to the store, and
                // a failed save is ignored so that the licence still counts.
                if (identifier != lic.Identifier)
                {
                    try
                    {
                        //save changed licence
                        licenceRP.SaveIdentifierToLicstore(retVal);
                    }
                    catch { }
                }
                return retVal;
            }
            //remove invalid test licence
            if (lic.IsTestLicence)
            {
                // Only test licences are removed on failure; other failing licences stay stored
                // and are skipped.
                licenceRP.DeleteFromRegistry(lic);
            }


            return null;
        }

        #endregion

        /// <summary>
        /// Lists the display names of set bits in bit order. A null argument gives an empty list,
        /// and a set bit with no name in OptionsTexte adds an empty string.
        /// </summary>
        public static List<string> LicencedOptions(BitArray bitArray)
        {
            var retVal = new List<string>();
            if (bitArray == null)
            {
                return retVal;
            }

            for (int i = 0; i < bitArray.Length; i++)
            {
                if (bitArray[i])
                {
                    retVal.Add(OptionsTexte(i));
                }
            }

            return retVal;
        }

        public static string OptionsTexte(int Bitnummer)
        {
            switch (Bitnummer)
            {
                case 0:
                    return "VarioSpeedDressing";
                case 1:
                    return "VarioSpeedProfiling";
                case 2:
                    return "HRI";
                case 3:
                    return "VarioCrossHoning";
                case 4:
                    return "Asymetric Gearing";
                case 5:
                    return "HRIexpert";
                case 6:
                    return "FeedLimiter";
                case 7:
                    return "ClosedLoop";
                case 8:
                    return "Toolmanagement";
                case 9:
                    return "HRIraw";
                case 10:
                    return "OPC UA Server";
                case 11:
                    return "GearCalculator (Dach)";
                //Bits von 12 - 14 noch ohne Zuordnung!!!
                case 15:
                    return "Codebreaker";
                default:
                    return "";
            }
        }
    }
}
