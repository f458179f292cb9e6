/*
 * Parses the .lrq content from both request generators with
 * LicenceRequestModel.FromLrqFilecontent. The tests check that each request carries the machine
 * id, the product or permissions, and this machine's hardware, in the format that generator uses.
 */
using System.Linq;
using System.Net;

using Xunit;

namespace Dorlario.MachineLicenceManagement.Tests
{
    public class LicenceRequestTests
    {
        [Fact]
        public void LicenseManagerRequest_CarriesProductMachineAndThisMachinesAdapters()
        {
            var request = LicenceRequestModel.FromLrqFilecontent(new LicenseManager().GetLicenseRequest(ProductIds.HRI, "4711"));

            Assert.Equal("4711", request.Machine);
            Assert.Equal(ProductIds.HRI, request.ProductId);
            // LicenseManager encodes a V3 hardware model as base64. Its adapters are compared by
            // MAC hash, in order, with those read from this machine.
            Assert.Equal(
                new HardwareInformationV3Model().NetworkAdapters.Select(x => x.GetMacHash()),
                HardwareInformationV3Model.FromEncodedBase64(request.SerialNo).NetworkAdapters.Select(x => x.GetMacHash()));
        }

        [Fact]
        public void CryptoLibV1Request_CarriesPermissionsMachineAndThisMachinesHostName()
        {
            var request = LicenceRequestModel.FromLrqFilecontent(new CryptoLibV1().GenerateLicenceRequest("4711", 5));

            Assert.Equal("4711", request.Machine);
            Assert.Equal(5, request.RequestedLicense);
            // A V1 request carries a V2 hardware text whose host name must be this machine's.
            Assert.Equal(Dns.GetHostName(), HardwareInformationV2Model.Parse(request.SerialNo).Hostname);
        }
    }
}
