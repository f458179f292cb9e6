using System;
using System.Collections.Generic;
using System.Text;

namespace Dorlario.MachineLicenceManagement
{
    /// <summary>
    /// Keys are six dash-separated groups of 5 hex characters. Groups 0 and 1 hold 3 characters of
    /// the serial hash plus 2 of the packed id/year word. Groups 2 to 4 hash year, month,
    /// permissions and machine id. Group 5 holds a check character plus 4 more characters of the
    /// packed word.
    /// </summary>
    public class CryptoLibV1 : ICryptoLib
    {
        private const string prefix = "pra";
        private const string suffix = "syn";

        private System.Security.Cryptography.MD5 md5;

        public CryptoLibV1()
        {

        }

        public string GenerateLicenceRequest(string machineId, int permissions)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("LicenceRequestFile - " + DateTime.Now.ToLongDateString() + " " + DateTime.Now.ToLongTimeString());
            sb.AppendLine("MachineID\t" + machineId);
            sb.AppendLine("Permissions\t" + permissions.ToString());
            sb.AppendLine("CPUSerial\t" + new HardwareInformation().GetHardwareInfoV2().ToBase64String());

            return sb.ToString();
        }

        public string GenerateKey(string customer, string machineid, string serialCML, DateTime validAfter, DateTime validUntil, int permissions)
        {
            string[] keyParts = new string[6];

            // cryptString yields 32 uppercase hex characters. Characters 1–3 and 6–8 are the ones
            // CheckKey compares against each possible serial.
            keyParts[0] = cryptString(serialCML).Substring(1, 3);
            keyParts[1] = cryptString(serialCML).Substring(6, 3);
            // Packed word = id + (year − 2018)·2^27. Capping the id below 2^27 (134,217,728) keeps
            // it out of the year bits, and the 32-bit word fits years 2018–2049. Id 1234 expiring
            // in 2020 gives 0x100004D2.
            int mid = Math.Min(Convert.ToInt32(machineid), 100_000_000);
            int year = validUntil.Year - 2018;
            int shift = (int)Math.Pow(2, 27);
            byte[] tmpmachine = BitConverter.GetBytes((uint)(mid + (year * shift)));

            string tmpmachineStr = "";
            // Writes the bytes most significant first, so 0x100004D2 becomes "100004D2": "10" goes
            // to group 0, "00" to group 1 and "04D2" to group 5.
            for (int i = tmpmachine.Length - 1; i >= 0; i--)
            {
                tmpmachineStr += tmpmachine[i].ToString("X2");
            }
            keyParts[0] += tmpmachineStr.Substring(0, 2);
            keyParts[1] += tmpmachineStr.Substring(2, 2);

            int machineIdInt = Convert.ToInt32(machineid);

            // CheckKey recovers month and permissions by searching months 1–12 and values 0–65535,
            // so permissions must stay within 0–65535.
            string permissionExpDay = cryptString(validUntil.Year.ToString("0000") + validUntil.Month.ToString("00") + permissions.ToString("00000") + machineIdInt.ToString("00000000"));

            keyParts[2] = permissionExpDay.Substring(1, 5);
            keyParts[3] = permissionExpDay.Substring(6, 5);
            keyParts[4] = permissionExpDay.Substring(11, 5);

            string TrialZB = "";
            for (int i = 0; i < 5; i++)
            {
                TrialZB += keyParts[i];
            }

            // The check character is character 1 of the hash of the first five groups. CheckKey
            // rejects a key whose last group starts with anything else.
            keyParts[5] = cryptString(TrialZB).Substring(1, 1);
            keyParts[5] += tmpmachineStr.Substring(4, 4);

            return String.Join("-", keyParts);
        }

        private string cryptString(string source)
        {
            var result = cryptBytes(source);
            StringBuilder builder = new StringBuilder();

            for (int i = 0; i < result.Length; i++)
            {
                builder.Append(result[i].ToString("X2"));
            }

            return builder.ToString();
        }

        private byte[] cryptBytes(string source)
        {
            source = prefix + source + suffix;
            var md5Hasher = System.Security.Cryptography.MD5.Create();
            var bytes = System.Text.Encoding.ASCII.GetBytes(source);

            return md5Hasher.ComputeHash(bytes);
        }

        /// <summary>
        /// Plain MD5 hex without the prefix and suffix. The hasher is cached on the instance, so
        /// one instance is not for concurrent use.
        /// </summary>
        public string cryptStringmd5(string source)
        {
            if (md5 == null) md5 = System.Security.Cryptography.MD5.Create();
            var bytes = System.Text.Encoding.ASCII.GetBytes(source);
            var data = md5.ComputeHash(bytes);
            StringBuilder sb = new StringBuilder();

            for (int i = 0; i < data.Length; i++)
            {
                sb.Append(data[i].ToString("X2"));
            }
            return sb.ToString();
        }

        public LicenseValidationResult CheckKey(string key, string machineID, IEnumerable<string> possibleSerials, string identifier, bool doNotCheckMac = false)
        {
            int months = 0;
            string licenseId = identifier;
            DateTime RetVal;
            RetVal = new DateTime();

            // A null key is treated as empty and fails the six-group check.
            var parts = (key ?? "").Split('-');

            if (parts.Length != 6)
            {
                return new LicenseValidationResult(key, LicenseValidationErrorCode.InvalidKey);
            }

            // Every Substring below relies on each group being exactly 5 characters.
            foreach (var part in parts)
                if (part.Length != 5)
                {
                    return new LicenseValidationResult(key, LicenseValidationErrorCode.InvalidKey);
                }

            System.Security.Cryptography.MD5 md5Hasher = System.Security.Cryptography.MD5.Create();

            string strData = "";
            for (int i = 0; i < 5; i++)
            {
                strData += parts[i];
            }

            if (!parts[5].Substring(0, 1).Equals(cryptString(strData).Substring(1, 1)))
            {
                return new LicenseValidationResult(key, LicenseValidationErrorCode.InvalidKey);
            }

            // Skipping the MAC check drops only the hardware binding; machine id and date are
            // still checked. A match with any one possible serial is enough.
            if (!doNotCheckMac)
            {
                bool serialMatch = false;

                foreach (var possibleSerial in possibleSerials)
                {
                    string tmpCryptMAC = cryptString(possibleSerial);
                    if (parts[0].Substring(0, 3).Equals(tmpCryptMAC.Substring(1, 3)) && parts[1].Substring(0, 3).Equals(tmpCryptMAC.Substring(6, 3)))
                    {
                        serialMatch = true;
                    }
                }

                if (!serialMatch)
                {
                    return new LicenseValidationResult(key, LicenseValidationErrorCode.InvalidHardwareId);
                }
            }

            // Rebuilds the packed word from its three pieces: "10" + "00" + "04D2" gives
            // 0x100004D2, which is id 1234 and year 2020.
            uint intExpDate = uint.Parse(parts[0].Substring(3, 2) + parts[1].Substring(3, 2) + parts[5].Substring(1, 4), System.Globalization.NumberStyles.HexNumber);
            long machineid = (int)(intExpDate % Convert.ToUInt32(Math.Pow(2, 27)));
            int year = (int)(intExpDate / Convert.ToUInt32(Math.Pow(2, 27))) + 2018;

            if (machineid != Convert.ToInt32(machineID))
            {
                return new LicenseValidationResult(key, LicenseValidationErrorCode.InvalidMachineId);
            }

            // quick check
            int month = 0;
            bool found = false;

            // An identifier "month-permissions" from an earlier check avoids the search. Any parse
            // failure falls through to the full search.
            if (licenseId != null)
            {
                try
                {
                    int quickMonth = Convert.ToInt32(licenseId.Split('-')[0]);
                    int quickMonths = Convert.ToInt32(licenseId.Split('-')[1]);

                    StringBuilder sb = new StringBuilder();
                    sb.Append(year.ToString("0000"));
                    sb.Append( quickMonth.ToString("00"));
                    sb.Append(quickMonths.ToString("00000"));
                    sb.Append(machineid.ToString("00000000"));
                    string checkSum = cryptString(sb.ToString());

                    if (parts[2].Equals(checkSum.Substring(1, 5)) && parts[3].Equals(checkSum.Substring(6, 5)) && parts[4].Equals(checkSum.Substring(11, 5)))
                    {
                        month = quickMonth;
                        months = quickMonths;
                        found = true;
                    }
                }
                catch
                {

                }
            }

            if (!found)
            {
                // The full search costs up to 12 × 65,536 = 786,432 hashes, trying months from 12
                // downward.
                for (int i = 12; i >= 1 && !found; i--)
                {
                    for (int j = 0; j <= UInt16.MaxValue && !found; j++)
                    {
                        StringBuilder sb = new StringBuilder();
                        sb.Append(year.ToString("0000"));
                        sb.Append(i.ToString("00"));
                        sb.Append(j.ToString("00000"));
                        sb.Append(machineid.ToString("00000000"));
                        string checkSum = cryptString(sb.ToString());
                        if (parts[2].Equals(checkSum.Substring(1, 5)) && parts[3].Equals(checkSum.Substring(6, 5)) && parts[4].Equals(checkSum.Substring(11, 5)))
                        {
                            month = i;
                            months = j;
                            // The caller stores this identifier so the next check can take the
                            // quick path.
                            licenseId = String.Format("{0}-{1}", i, j);
                            found = true;
                            break;
                        }
                    }
                }
            }

            // month stays 0 when no month/permission pair reproduces groups 2 to 4.
            if (year == 0 || month == 0)
            {
                return new LicenseValidationResult(key, LicenseValidationErrorCode.InvalidDate);
            }

            try
            {
                // The highest encodable year with month 12 means no expiry.
                if (year == 2049 && month == 12)
                {
                    RetVal = DateTime.MaxValue;
                }
                else
                {
                    // The expiry is 00:00 at the start of the month's last day: February of a leap
                    // year gives the 29th at midnight.
                    RetVal = new DateTime(year, month, DateTime.DaysInMonth(year, month));
                }
            }
            catch (Exception)
            {
                return new LicenseValidationResult(key, LicenseValidationErrorCode.InvalidDate);
            }

            if (RetVal < DateTime.Now)
            {
                return new LicenseValidationResult(key, LicenseValidationErrorCode.LicenseExpired);
            }

            // months holds the recovered permission word, which is returned as LicensedProductId.
            return new LicenseValidationResult(key, months, new DateTime(2025, 1, 1), RetVal, machineID, licenseId);
        }
    }
}
