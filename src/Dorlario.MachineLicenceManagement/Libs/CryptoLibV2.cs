using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using Dorlario.MachineLicenceManagement.Extensions;
using System.Runtime.Serialization.Json;
using System.IO;

namespace Dorlario.MachineLicenceManagement
{
    /// <summary>
    /// Keys are dash-separated hex groups: the SHA-256 groups of machine, hardware, months and
    /// product id, then two groups that carry the start and end months added onto the first two
    /// hash groups.
    /// </summary>
    public class CryptoLibV2 : ICryptoLib
    {
        private SHA256 sha256;
        private RSA rsa;

        public CryptoLibV2()
        {
            rsa = RSA.Create();
            sha256 = SHA256.Create();
        }

        public string GenerateLicenceRequest(string machineId, int licensedProductId)
        {
            var hw = new HardwareInformationV3Model(false);
            var base64 = hw.ToEncodedBase64();

            StringBuilder sb = new StringBuilder();
            sb.AppendLine("LicenceRequestFile - " + DateTime.Now.ToLongDateString() + " " + DateTime.Now.ToLongTimeString());
            sb.AppendLine("MachineId\t" + machineId);
            sb.AppendLine("RequestedProductId\t" + licensedProductId.ToString());
            sb.AppendLine("HardwareId\t" + new HardwareInformationV3Model(false).ToEncodedBase64());

            return sb.ToString();
        }

        public string GenerateKey(string customer, string machineId, string hardwareId, DateTime validAfter, DateTime validUntil, int licensedProductId)
        {
            // Both dates are widened to whole months. For example, validAfter 15 Nov 2026 becomes
            // 1 Nov 2026, and validUntil 10 Feb 2027 becomes 28 Feb 2027.
            var from = new DateTime(validAfter.Year, validAfter.Month, 1);
            var until = new DateTime(validUntil.Year, validUntil.Month, 1).AddMonths(1).AddDays(-1);

            // string to hash since BruteForcing is already known, this hash just prevents people from making their own keys (for example different name to be able to share with colleagues)
            var dataToHash = $"{machineId}{hardwareId}{from:yyMMdd}{until:yyMMdd}{licensedProductId:000000}";
            string[] hashSplits = sha256.ComputeHash(Encoding.UTF8.GetBytes(dataToHash)).ToHexGroups(4);

            int i1 = Convert.ToInt32(hashSplits[0], 16);
            int i2 = Convert.ToInt32(hashSplits[1], 16);

            // Months are encoded as YYMM integers, so Nov 2026 gives 2611. CheckKey subtracts the
            // hash group back out and only accepts years 2000 to 2099.
            int f1 = (@from.Year - 2000) * 100 + @from.Month;
            int f2 = (until.Year - 2000) * 100 + until.Month;

            var f3 = Convert.ToString(i1 + f1, 16).ToUpper();
            var f4 = Convert.ToString(i2 + f2, 16).ToUpper();

            var result = hashSplits.Concat(new string[] { f3, f4 }).ToArray();
            return string.Join("-", result);
        }

        public LicenseValidationResult CheckKey(string key, string machineId, IEnumerable<string> possibleHardwareIds, string identifier, bool doNotCheckHardwareId = false)
        {
            // A null key is treated as empty. The missing groups then throw inside the try and
            // come back as InvalidDate.
            var splits = (key ?? "").Split('-');
            DateTime startDate;
            DateTime untilDate;
            try
            {
                var f1 = Convert.ToInt32(splits[4], 16) - Convert.ToInt32(splits[0], 16);
                if (!IsValidDate(f1)) return new LicenseValidationResult(key, LicenseValidationErrorCode.InvalidDate);
                startDate = new DateTime(2000 + f1 / 100, f1 % 100, 1);

                var f2 = Convert.ToInt32(splits[5], 16) - Convert.ToInt32(splits[1], 16);
                if (!IsValidDate(f2)) return new LicenseValidationResult(key, LicenseValidationErrorCode.InvalidDate);
                // This is the last second of the month, so 2702 gives 28 Feb 2027 23:59:59.
                // Formatted as yyMMdd, it is the same day that GenerateKey hashed.
                untilDate = new DateTime(2000 + f2 / 100, f2 % 100, 1).AddMonths(1).AddSeconds(-1);
            }
            catch (Exception e)
            {
                return new LicenseValidationResult(key, LicenseValidationErrorCode.InvalidDate);
            }

            int licensedProductId = -1;
            string hardwareId = string.Empty;

            foreach (var hwid in possibleHardwareIds)
            {
                // The product id is not readable from the key, so every id from 0 to 32766 is
                // hashed for each hardware id until one reproduces the groups. Ids at or above
                // Int16.MaxValue are never found.
                for (int licId = 0; licId < Int16.MaxValue; licId++)
                {
                    // string to hash since BruteForcing is already known, this hash just prevents people from making their own keys (for example different name to be able to share with colleagues)
                    var dataToHash = $"{machineId}{hwid}{startDate:yyMMdd}{untilDate:yyMMdd}{licId:000000}";
                    var hash = sha256.ComputeHash(Encoding.UTF8.GetBytes(dataToHash)).ToHexGroups(4);

                    bool match = true;
                    for (int pos = 0; pos < hash.Length; pos++)
                    {
                        match &= hash[pos] == splits[pos];
                    }

                    if (match)
                    {
                        licensedProductId = licId;
                        hardwareId = hwid;
                        break;
                    }
                }
            }

            // Without a match, the product id stays -1 and the hardware id stays empty.
            return new LicenseValidationResult(key, licensedProductId, startDate, untilDate, machineId, hardwareId);
        }

        /// <summary>
        /// The value is a YYMM integer, valid for 0001 to 9912 with a month from 1 to 12. Negative
        /// values fail on the month.
        /// </summary>
        private bool IsValidDate(int dateInt)
        {
            int year = 2000 + dateInt / 100;
            int month = dateInt % 100;

            return year >= 2000 && year <= 2099 && month >= 1 && month <= 12;
        }
    }
}
