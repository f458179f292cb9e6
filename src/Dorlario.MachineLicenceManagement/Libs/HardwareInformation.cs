using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net.NetworkInformation;
using Dorlario.MachineLicenceManagement.Extensions;
using System.Runtime.Serialization.Json;
using System.IO;
using System.IO.Compression;
using System.Xml.Linq;
using MongoDB.Bson.Serialization;

namespace Dorlario.MachineLicenceManagement
{
    /// <summary>
    /// Gathers NIC and hostname data and turns it into candidate hardware serials.
    /// </summary>
    public class HardwareInformation
    {
        /// <summary>
        /// Static caches are filled by the first instance and shared by all later ones, so adapters
        /// added later are never seen.
        /// </summary>
        private static NetworkInterface[] networkInterfaces;
        private static string hostname;

        public HardwareInformation()
        {
            if (networkInterfaces == null)
            {
                networkInterfaces = NetworkInterface.GetAllNetworkInterfaces();
            }

            if (hostname == null)
            {
                hostname = System.Net.Dns.GetHostName();
            }
        }

        public HardwareInformationV2Model GetHardwareInfoV2()
        {
            var result = new HardwareInformationV2Model()
            {
                Hostname = hostname,
                Nics = networkInterfaces.Select(x => new HardwareInformationV2Model.NicModel() 
                { 
                    Name = x.Name, 
                    Description = x.Description, 
                    MAC = x.GetMacString(), 
                    IPs = x.GetIpAddresses().ToList() 
                }).ToList(),
            };

            return result;
        }

        /// <summary>
        /// Lazy iterator: nothing runs until it is enumerated. It yields V3 MAC hashes first, then
        /// V2 MD5s, then the two V1 orderings.
        /// </summary>
        public IEnumerable<string> GetPossibleSerials(bool skipHardwareV1 = false, bool skipHardwareV2 = false)
        {
            foreach (var nic in new HardwareInformationV3Model(false).NetworkAdapters)
            {
                yield return nic.GetMacHash();
            }

            if (!skipHardwareV2)
            {
                foreach (var item in GetHardwareInfoV2().GetMD5OfNics())
                {
                    yield return item;
                }
            }

            if (!skipHardwareV1)
            {
                yield return GetHardwareInfoV1(false);
                yield return GetHardwareInfoV1(true);
            }
            
        }

        /// <summary>
        /// Ethernet NICs sorted by Id and filtered by description have their MACs joined with ';'
        /// and MD5-hashed to 32 uppercase hex chars. Reversing gives a different hash only when two
        /// or more NICs remain.
        /// </summary>
        public string GetHardwareInfoV1(bool reversenics)
        {
            string retVal = null;
            string tmpMac = "";
            var ifaces = networkInterfaces
                .Where(x => x.NetworkInterfaceType == NetworkInterfaceType.Ethernet)
                .OrderBy(x => x.Id);

            var enteredIfaces = reversenics ? ifaces.Reverse() : ifaces;

            foreach (var iface in enteredIfaces)
            {
                // Lowercase substring tests. "vpn " and " usb " need the spaces to match.
                if (iface.Description.ToLower().Contains("vpn ") ||
                    iface.Description.ToLower().Contains("vmware") ||
                    iface.Description.ToLower().Contains("tap-") ||
                    iface.Description.ToLower().Contains("hyper-v") ||
                    iface.Description.ToLower().Contains(" usb ") ||
                    iface.Description.ToLower().Contains("bluetooth") ||
                    iface.Description.ToLower().Contains("virtual"))
                {
                    Console.WriteLine("Skipping nic " + iface.Description + "...");
                    continue;
                }

                var mac = iface.GetMacString();

                Console.WriteLine($"Adding nic {iface.Description} ({mac})...");
                tmpMac += mac + ";";
            }

            // A trailing ';' exists only if at least one NIC was added. Otherwise the result is
            // "INVALID".
            if (tmpMac.EndsWith(";"))
            {
                var tmpMac2 = tmpMac.Remove(tmpMac.Length - 1, 1);
                var md5Hasher = System.Security.Cryptography.MD5.Create();
                var bytes = System.Text.Encoding.ASCII.GetBytes(tmpMac2);

                retVal = BitConverter.ToString(md5Hasher.ComputeHash(bytes)).Replace("-", "");
            }
            else
            {
                retVal = "INVALID";
            }
            
            return retVal;
        }
    }
}
