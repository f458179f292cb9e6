/*
 * Collects a machine fingerprint and round-trips it through a compact text form: the host name,
 * the Linux DMI product serial, and each up, non-loopback network adapter with its MAC and IPv4
 * addresses. ToEncodedBase64 writes these as a BSON document with one-letter keys, gzips it, and
 * returns "MLM03:" plus Base64. FromEncodedBase64 reverses those steps and builds an instance
 * without reading the local hardware. The skipHardwareGathering constructor flag is what keeps
 * decoded data from being mixed with data from the current machine.
 */
namespace Dorlario.MachineLicenceManagement;

using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.NetworkInformation;
using System.Security.Cryptography;

using MongoDB.Bson;
using MongoDB.Bson.IO;
using MongoDB.Bson.Serialization;

using static System.Convert;
using static System.Environment;
using static System.Runtime.InteropServices.OSPlatform;
using static System.Runtime.InteropServices.RuntimeInformation;
using static Dorlario.MachineLicenceManagement.Extensions.Extensions;

public class HardwareInformationV3Model
{
    public string    Hostname     { get; private set; }
    public string    DeviceSerial { get; private set; }

    /// <summary>
    /// When gathering is skipped, only NetworkAdapters is initialised, so Hostname and DeviceSerial
    /// stay null until an object initializer assigns them, as FromEncodedBase64 does.
    /// </summary>
    public HardwareInformationV3Model(bool skipHardwareGathering = false)
    {
        if (!skipHardwareGathering)
        {
            GatherHardwareInformation();
        }
        else
        {
            NetworkAdapters = new();
        }
    }

    public void GatherHardwareInformation()
    {
        // Only IPv4 unicast addresses are kept, which matters because IPAddress.Address throws for
        // IPv6. The long it returns for IPv4 is why IPs is a List<long>.
        NetworkAdapters = NetworkInterface.GetAllNetworkInterfaces()
            .Where(nic => nic.OperationalStatus == OperationalStatus.Up && nic.NetworkInterfaceType != NetworkInterfaceType.Loopback)
            .Select(x => new NetworkAdapter
                         {
                             Name = x.Name,
                             Description = x.Description,
                             MAC = x.GetPhysicalAddress().GetAddressBytes(),
                             IPs = x.GetIPProperties()
                                    .UnicastAddresses
                                    .Where(ip => ip.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                                    .Select(ip => ip.Address.Address)
                                    .ToList()
                         })
            .ToList();

        Hostname = Environment.MachineName;

        // DeviceSerial is set only on Linux; elsewhere it stays null after gathering, and
        // ToEncodedBase64 writes it as an empty string. A missing file gives "unknown" and any
        // read exception gives "exc".
        if (IsOSPlatform(Linux))
        {
            const string DEVICEIDPATH = "/sys/class/dmi/id/product_serial";
            try
            {
                DeviceSerial = File.Exists(DEVICEIDPATH) ? File.ReadAllText(DEVICEIDPATH).Trim() : "unknown";
            }
            catch
            {
                DeviceSerial = "exc";
            }
        }
    }

    public string ToEncodedBase64()
    {
        var ba = new BsonDocument();
        ba.Add("h", Hostname);
        ba.Add("b", DeviceSerial ?? "");
        // Each adapter becomes a sub-document with keys n, d, m and i. The MAC is stored as BSON
        // binary and the IPs as an array of Int64 values, which is what FromEncodedBase64 reads
        // back.
        ba.Add("n",
               new BsonArray(NetworkAdapters.Select(na =>
               {
                   var bd = new BsonDocument();
                   bd.Add("n", na.Name);
                   bd.Add("d", na.Description);
                   bd.Add("m", na.MAC);
                   bd.Add("i", new BsonArray(na.IPs));
                   return bd;
               })));

        var compressed = Compress(ba.ToBson());
        // The "MLM03:" prefix marks the format; the decoder accepts the string with or without it.
        return "MLM03:" + ToBase64String(compressed);
    }

    private static byte[] Compress(byte[] data)
    {
        byte[] compressed;
        using (var stream = new MemoryStream())
        {
            // The GZipStream must be disposed before ToArray so that its final block and trailer
            // are flushed into the memory stream; reading it earlier gives truncated gzip data.
            using (var compressor = new GZipStream(stream, CompressionLevel.Optimal))
            {
                compressor.Write(data, 0, data.Length);
            }
            compressed = stream.ToArray();
        }
        return compressed;
    }
    private static byte[] Decompress(byte[] data)
    {
        byte[] uncompressed;
        using (var stream = new MemoryStream())
        {
            using (var compressed = new MemoryStream(data))
            using (var decompressor = new GZipStream(compressed, CompressionMode.Decompress))
            {
                // The whole decompressed payload is held in memory before being returned.
                decompressor.CopyTo(stream);
            }
            uncompressed = stream.ToArray();
        }
        return uncompressed;
    }

    public static HardwareInformationV3Model FromEncodedBase64(string encodedBase64)
    {
        // Invalid Base64 or corrupt gzip data throws here, and nothing in this method catches it.
        var compressedData = FromBase64String(encodedBase64.StartsWith("MLM03:") ? encodedBase64.Substring("MLM03:".Length) : encodedBase64);
        var decompressedData = Decompress(compressedData);
        var bdoc = MongoDB.Bson.Serialization.BsonSerializer.Deserialize<BsonDocument>(decompressedData);

        return
            new HardwareInformationV3Model(skipHardwareGathering: true)
            {
                // using bdoc.GetField(xx, default) will crash when the field is not there. eww.
                Hostname = bdoc.GetValue("h", "").AsString,
                DeviceSerial = bdoc.GetValue("b", "").AsString,
                NetworkAdapters =
                    bdoc.GetValue("n", new BsonArray())
                        .AsBsonArray
                        .Select(na => new NetworkAdapter()
                                      {
                                          Name = na.AsBsonDocument.GetValue("n", "").AsString,
                                          Description = na.AsBsonDocument.GetValue("d", "").AsString,
                                          MAC = na.AsBsonDocument.GetValue("m", new byte[0]).AsByteArray,
                                          IPs = na.AsBsonDocument.GetValue("i", new BsonArray()).AsBsonArray.Select(ip => ip.AsInt64).ToList()
                                      })
                        .ToList(),
            };
    }

    /// <summary>
    /// Assigned by the constructor, GatherHardwareInformation or FromEncodedBase64, so it is not
    /// null after construction.
    /// </summary>
    public List<NetworkAdapter> NetworkAdapters { get; private set; }

    public class NetworkAdapter
    {
        public string       Name        { get; set; }
        public string       Description { get; set; }
        public List<long>   IPs         { get; set; }
        public byte[]       MAC         { get; set; }

        public NetworkAdapter() { IPs = new(); }

        /// <summary>
        /// Hashes the raw MAC bytes with SHA-256 and keeps the first 8 bytes as uppercase hex,
        /// always 16 characters; an empty MAC still produces the hash of zero bytes.
        /// </summary>
        public string GetMacHash()
        {
            var elements = SHA256.Create()
                                 .ComputeHash(MAC)
                                 .Take(8)
                                 .Select(b => b.ToString("X2"));
            return string.Join("", elements);
        }

        public string GetMacString()
        {
            // For example, bytes 00 1A 2B 3C 4D 5E give "00:1A:2B:3C:4D:5E"; an empty MAC gives
            // "".
            return string.Join(":", MAC.Select(b => b.ToString("X2")));
        }
    }

    /// <summary>
    /// Builds one display string per adapter as PhysicalAddress text (hex without separators)
    /// followed by description, name and comma-joined IPv4 addresses in parentheses.
    /// </summary>
    private static string[] GetMacAddresses()
    {
        return NetworkInterface.GetAllNetworkInterfaces()
            .Where(nic => nic.OperationalStatus == OperationalStatus.Up && nic.NetworkInterfaceType != NetworkInterfaceType.Loopback)
            .Select(nic => $"{nic.GetPhysicalAddress()} ({nic.Description} {nic.Name} {string.Join(",", nic.GetIPProperties().UnicastAddresses.Where(x => x.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork).Select(x => x.Address.ToString()))})").ToArray();
    }
}
