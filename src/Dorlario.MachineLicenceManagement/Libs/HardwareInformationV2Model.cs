using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Net.NetworkInformation;
using Dorlario.MachineLicenceManagement.Extensions;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Dorlario.MachineLicenceManagement
{
    /// <summary>
    /// The hostname and NICs are written as hand-built JSON, then gzipped and base64-encoded behind
    /// an "MLM02:" prefix. Parse accepts that form or the bare JSON.
    /// </summary>
    public class HardwareInformationV2Model
    {
        public class NicModel
        {
            public string Name { get; set; }

            public string Description { get; set; }

            public List<string> IPs { get; set; }

            public string MAC { get; set; }

            public NicModel()
            {
                IPs = new List<string>();
            }

            /// <summary>
            /// Colons are removed before hashing, so "00:11:22" and "001122" give the same
            /// 32-character MD5 hex string.
            /// </summary>
            public string GetMD5OfMac()
            {
                return BitConverter.ToString(
                    System.Security.Cryptography.MD5.Create().ComputeHash(
                        Encoding.UTF8.GetBytes(MAC.Replace(":", "")))
                    ).Replace("-", "");
            }
        }

        public string Hostname { get; set; }
        public List<NicModel> Nics { get; set; }

        public HardwareInformationV2Model()
        {
            Nics = new List<NicModel>();
        }

        public string ToBase64String()
        {
            var json = this.ToJson();
            var bytes = System.Text.Encoding.UTF8.GetBytes(json);
            byte[] gzippedBytes = null;
            using (MemoryStream outputStream = new MemoryStream())
            {
                // The GZipStream must be disposed before ToArray, so that its final block and
                // footer are already in the buffer.
                using (GZipStream compressionStream = new GZipStream(outputStream, CompressionMode.Compress))
                {
                    compressionStream.Write(bytes, 0, bytes.Length);
                }
                gzippedBytes = outputStream.ToArray();
            }
            var base64 = Convert.ToBase64String(gzippedBytes);

            // Parse uses this prefix to tell compressed data from plain JSON.
            return "MLM02:" + base64;
        }

        public string ToJson()
        {
            var sb = new StringBuilder();

            sb.Append("{");
            sb.Append($"\"Hostname\":\"{Hostname}\",");
            sb.Append("\"Nics\":[");
            foreach (var nic in Nics)
            {
                sb.Append($"{{\"Name\":\"{nic.Name}\",");
                sb.Append($"\"MAC\":\"{nic.MAC}\",");
                // The "IP" key is left out when a NIC has no addresses. ParseJson detects this
                // from the empty text between MAC and Description.
                if (nic.IPs.Any())
                {
                    sb.Append("\"IP\":[");
                    foreach (var ip in nic.IPs)
                    {
                        sb.Append($"\"{ip}\",");
                    }
                    // Drops the comma after the last IP.
                    sb.Remove(sb.Length - 1, 1);
                    sb.Append("],");
                }
                sb.Append($"\"Description\":\"{nic.Description}\"}},");
            }
            // Drops the comma after the last NIC.
            sb.Remove(sb.Length - 1, 1);

            sb.Append("]}");

            return sb.ToString();
        }

        /// <summary>
        /// The hash covers the JSON text, so any change to field order or formatting in ToJson
        /// changes it.
        /// </summary>
        public string GetMD5String()
        {
            var result = BitConverter.ToString(
                System.Security.Cryptography.MD5.Create().ComputeHash(
                    Encoding.UTF8.GetBytes(this.ToJson()))
                ).Replace("-", "");
            return result;
        }

        public IEnumerable<string> GetMD5OfNics()
        {
            foreach (var nic in Nics)
            {
                yield return nic.GetMD5OfMac();
            }
        }

        public static HardwareInformationV2Model Parse(string data)
        {
            if (data.StartsWith("MLM02:"))
            {
                var binBytes = System.Convert.FromBase64String(data.Substring("MLM02:".Length));
                byte[] outputBytes;
                using (MemoryStream compressStream = new MemoryStream(binBytes))
                using (MemoryStream decompressStream = new MemoryStream())
                using (GZipStream decompressionStream = new GZipStream(compressStream, CompressionMode.Decompress))
                {
                    decompressionStream.CopyStream(decompressStream);
                    outputBytes = decompressStream.ToArray();
                }

                string json = System.Text.Encoding.UTF8.GetString(outputBytes);
                return ParseJson(json);
            }

            return ParseJson(data);
        }

        /// <summary>
        /// This is a positional text scan, not a JSON parser. It expects the keys in the order
        /// ToJson writes them. Each value is the text up to the next comma with quotes and colons
        /// removed, so a parsed MAC has no colons.
        /// </summary>
        private static HardwareInformationV2Model ParseJson(string json)
        {
            var result = new HardwareInformationV2Model();

            Extensions.Extensions.ReadUntil(json, "\"Hostname\"", out json);
            result.Hostname = Extensions.Extensions.ReadUntil(json, ",", out json).Replace("\"", "").Replace(":", "");
            Extensions.Extensions.ReadUntil(json, "\"Nics\"", out json);

            while (json.Contains("]"))
            {
                var nic = new NicModel();
                Extensions.Extensions.ReadUntil(json, "\"Name\"", out json);
                nic.Name = Extensions.Extensions.ReadUntil(json, ",", out json).Replace("\"", "").Replace(":", "");
                Extensions.Extensions.ReadUntil(json, "\"MAC\"", out json);
                nic.MAC = Extensions.Extensions.ReadUntil(json, ",", out json).Replace("\"", "").Replace(":", "");

                // This reads ahead to Description without moving json. Text left after the trim
                // means an IP array sits between MAC and Description.
                var ipExists = Extensions.Extensions.ReadUntil(json, "\"Description\"", out _).TrimEnd(' ', ',');

                if (!string.IsNullOrEmpty(ipExists))
                {
                    Extensions.Extensions.ReadUntil(ipExists, "\"IP\"", out ipExists);
                    Extensions.Extensions.ReadUntil(ipExists, "[", out ipExists);
                    while (ipExists.Contains("]"))
                    {
                        Extensions.Extensions.ReadUntil(ipExists, "\"", out ipExists);
                        nic.IPs.Add(Extensions.Extensions.ReadUntil(ipExists, "\"", out ipExists));
                        if (!ipExists.TrimStart(' ').StartsWith(","))
                        {
                            break;
                        }
                    }
                }
                Extensions.Extensions.ReadUntil(json, "\"Description\"", out json);
                Extensions.Extensions.ReadUntil(json, "\"", out json);
                nic.Description = Extensions.Extensions.ReadUntil(json, "\"", out json).Replace("\"", "").Replace(":", "");

                result.Nics.Add(nic);

                // A comma after the NIC's closing brace means another NIC follows. Anything else
                // ends the list.
                if (!json.TrimStart(' ', '}').StartsWith(","))
                {
                    break;
                }
            }

            return result;
        }
    }
}
