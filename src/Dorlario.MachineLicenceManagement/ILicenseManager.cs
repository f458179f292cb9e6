/*
 * Contract for listing installed licences, reading one product's licence, building request and
 * test licences, and saving supplied licence content.
 */
using System.Collections.Generic;

namespace Dorlario.MachineLicenceManagement;

public interface ILicenseManager
{
    IEnumerable<LicenseInfo> GetLicenses(bool skipCryptoLib1 = true, bool skipHardwareV1 = true,
                                         bool skipHardwareV2 = true);

    LicenseInfo GetLicenseInfo(ProductIds licensedProductId);

    /// <summary>
    /// Defaults to the MaxValue product and an empty machine ID.
    /// </summary>
    string GetLicenseRequest(ProductIds productId = ProductIds.MaxValue, string machineId = "");

    string GetTestLicense(ProductIds productId);

    LicenseSaveResult SaveLicense(string fileContent);
}
