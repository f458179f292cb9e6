using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Dorlario.MachineLicenceManagement
{
    /// <summary>
    /// Hashes with SHA-256, packs text into 6-bit and 5-bit codes, and builds and checks
    /// 22-character licence keys.
    /// </summary>
    public class CryptoLibV3
    {
        private SHA256 sha256; 
        private RSA rsa;

        public CryptoLibV3()
        {
            rsa = RSA.Create();
            sha256 = SHA256.Create();
            var key = Guid.NewGuid().ToByteArray();
        }

        private byte[] GetHashBytes(byte[] input)
        {
            return sha256.ComputeHash(input);
        }

        /// <summary>
        /// Each char keeps only its low 8 bits, so for ASCII input this hashes the same bytes as
        /// UTF-8 would.
        /// </summary>
        private byte[] GetHashBytes(char[] input)
        {
            byte[] tempBytes = new byte[input.Length];
            for (int i = 0; i < input.Length; i++)
            {
                tempBytes[i] = (byte)input[i];
            }

            return sha256.ComputeHash(tempBytes);
        }

        public void Test()
        {
            byte[] targetHash = GetHashBytes(Encoding.UTF8.GetBytes("test".PadRight(20)));
            var bf = BruteForceHash(targetHash);
        }

        public string BruteForceHash(byte[] targetHash)
        {
            char[] buffer = new char[20];
            return BruteForceRecursive(targetHash, buffer,  " abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789", 0);
        }

        private readonly static char[] CharMap = " ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789-".ToCharArray();

        /// <summary>
        /// Fills buffer depth-first from left to right and hashes only full buffers. It returns the
        /// first match in the order of chars, or null. With 63 chars and 20 positions there are
        /// 63^20 candidates.
        /// </summary>
        private string BruteForceRecursive(byte[] targetHash, char[] buffer, string chars, int position)
        {
            if (position == buffer.Length)
            {
                string str = new string(buffer);
                var strbts = GetHashBytes(buffer);

                return CompareHashes(strbts, targetHash) ? str : null;
            }

            foreach (char c in chars)
            {
                buffer[position] = c;
                string result = BruteForceRecursive(targetHash, buffer, chars, position + 1);
                if (result != null)
                    return result;
            }

            return null;
        }

        /// <summary>
        /// Compares only hash1.Length bytes, so hash2 must be at least that long. It stops at the
        /// first difference.
        /// </summary>
        private static bool CompareHashes(byte[] hash1, byte[] hash2)
        {
            for (int i = 0; i < hash1.Length; i++)
            {
                if (hash1[i] != hash2[i])
                    return false;
            }

            return true;
        }


        /// <summary>
        /// Packs four 6-bit CharMap indices into three bytes. The length is rounded up to whole
        /// groups of four, e.g. 5 chars take 8 slots and give 6 bytes. Padding slots are 0, the
        /// index of space.
        /// </summary>
        public static byte[] EncodeString(string str)
        {
            byte[] byteArray = new byte[(str.Length + 3) / 4 * 3];
            for (int i = 0; i < str.Length; i += 4)
            {
                byte[] temp = new byte[4];
                for (int j = 0; j < 4; j++)
                {
                    temp[j] = i + j < str.Length ? (byte)Array.IndexOf(CharMap, str[i + j]) : (byte)0;
                }

                byteArray[i / 4 * 3] = (byte)((temp[0] << 2) | (temp[1] >> 4));
                byteArray[i / 4 * 3 + 1] = (byte)((temp[1] << 4) | (temp[2] >> 2));
                byteArray[i / 4 * 3 + 2] = (byte)((temp[2] << 6) | temp[3]);
            }

            return byteArray;
        }

        /// <summary>
        /// Reverses EncodeString. byteArray.Length must be a multiple of 3 or indexing runs past
        /// the end.
        /// </summary>
        public static string DecodeString(byte[] byteArray)
        {
            StringBuilder str = new StringBuilder();
            for (int i = 0; i < byteArray.Length; i += 3)
            {
                byte[] temp = new byte[]
                {
                (byte)((byteArray[i] >> 2) & 0x3F),
                (byte)(((byteArray[i] & 0x3) << 4) | ((byteArray[i + 1] >> 4) & 0xF)),
                (byte)(((byteArray[i + 1] & 0xF) << 2) | ((byteArray[i + 2] >> 6) & 0x3)),
                (byte)(byteArray[i + 2] & 0x3F)
                };

                foreach (byte b in temp)
                {
                    // Index 0 (space) is dropped only when the output length so far is a multiple
                    // of four.
                    if (b != 0 || str.Length % 4 != 0)
                    {
                        str.Append(CharMap[b]);
                    }
                }
            }

            return str.ToString();
        }

        /// <summary>
        /// Splits data into 5-bit groups, least significant bit first. Bits left over at the end
        /// are dropped, e.g. 3 bytes are 24 bits, giving 4 chars with 4 bits lost.
        /// </summary>
        public string EncodeToBase36(byte[] data)
        {
            char[] chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789".ToCharArray();
            BitArray bitArray = new BitArray(data);

            StringBuilder sb = new StringBuilder();

            for (int i = 0; i < bitArray.Length / 5; i++)
            {
                byte b = 0;
                for (int j = 0; j < 5; j++)
                {
                    if (bitArray[i * 5 + j])
                        b += (byte)Math.Pow(2, j);
                }

                sb.Append(chars[b]);
            }

            var sb2 = new StringBuilder();
            for (int i = 0; i < sb.Length; i++)
            {
                sb2.Append(sb[i]);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Dashes are removed first so grouped keys decode. Each char adds 5 bits, LSB first, and
        /// the output is rounded up to whole bytes, e.g. 4 chars are 20 bits and give 3 bytes. A
        /// char outside the table throws KeyNotFoundException.
        /// </summary>
        public byte[] DecodeFromBase36(string rawData)
        {
            var data = rawData.Replace("-", "");
            Dictionary<char, byte> lookup = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789".ToCharArray().Select((c, i) => new { c, i }).ToDictionary(x => x.c, x => (byte)x.i);

            int bitLength = data.Length * 5;
            BitArray bitArray = new BitArray(bitLength);

            for (int i = 0; i < data.Length; i++)
            {
                byte b = lookup[data[i]];
                for (int j = 0; j < 5; j++)
                {
                    bitArray.Set(i * 5 + j, (b & (1 << j)) != 0);
                }
            }

            // Convert the BitArray back to a byte array
            var byteArray = new byte[(bitLength + 7) / 8];
            bitArray.CopyTo(byteArray, 0);

            return byteArray;
        }

        /// <summary>
        /// Dates add only yyMMdd, so any two times on the same day give the same key. The key is 20
        /// URL-safe Base64 chars plus a two-digit checksum, 22 chars in all.
        /// </summary>
        public string GenerateKey(string machineId, string hardwareId, DateTime validAfter, DateTime validUntil, int permissions)
        {
            // Construct the string to hash. You can add more data (e.g., Machine name, MAC, etc.) to make it more unique.
            string dataToHash = $"{machineId}{hardwareId}{validAfter:yyMMdd}{validUntil:yyMMdd}{permissions}";

            // Generate SHA256 hash
            using (SHA256 sha256 = SHA256.Create())
            {
                // 32 hash bytes give 44 Base64 chars, so there are always 20 to take.
                string hash = Convert.ToBase64String(sha256.ComputeHash(Encoding.UTF8.GetBytes(dataToHash)))
                              .Replace('+', '-')
                              .Replace('/', '_')
                              .Substring(0, 20); // Take the first 20 characters

                // Calculate checksum
                int checksum = CalculateChecksum(hash);

                // Append checksum to the key
                string key = $"{hash}{checksum:D2}";

                return key;
            }
        }

        /// <summary>
        /// key needs at least 22 chars with digits at positions 20-21, or Substring or int.Parse
        /// throws. The checksum is checked before the costlier rehash.
        /// </summary>
        public bool ValidateKey(string key, string machineId, string serialCML, DateTime validAfter, DateTime validUntil, int permissions)
        {
            string hash = key.Substring(0, 20);
            int checksumFromKey = int.Parse(key.Substring(20, 2));

            // Validate checksum
            int calculatedChecksum = CalculateChecksum(hash);
            if (checksumFromKey != calculatedChecksum)
            {
                return false;
            }

            // Generate a new key with the provided data and validate
            string generatedKey = GenerateKey(machineId, serialCML, validAfter, validUntil, permissions);
            return generatedKey.Substring(0, 20) == hash;
        }

        public DateTime? ExtractValidUntil(string key, string customer, string machineId, string serialCML, int permissions, DateTime startDate, DateTime endDate)
        {
            string hash = key.Substring(0, 20);
            // GenerateKey uses only the day, so each day repeats the same hash 86,400 times. The
            // first second of the matching day is returned.
            for (DateTime date = startDate; date <= endDate; date = date.AddSeconds(1))
            {
                string generatedKey = GenerateKey(machineId, serialCML, date, date, permissions);
                if (generatedKey.Substring(0, 20) == hash)
                {
                    return date;
                }
            }
            return null;
        }

        /// <summary>
        /// Calculate the checksum of the first 20 alphanumeric characters
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        private static int CalculateChecksum(string key)
        {
            // Sum of char codes mod 100, e.g. "AB" is 65+66=131, giving 31. D2 pads 7 to "07".
            int sum = 0;
            foreach (char c in key)
            {
                sum += c; // ASCII value of the character
            }

            return sum % 100; // Checksum will be a 2-digit number
        }
    }
}
