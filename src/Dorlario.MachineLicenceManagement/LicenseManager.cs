/*
 * Public entry point for licence queries. It reads stored licences through LicenceRepository,
 * checks each key with CryptoLib implementations against this machine's hardware serials, and
 * creates requests, test licences and saves. Each call builds new repository and hardware objects,
 * so results follow the current disk state.
 */
namespace Dorlario.MachineLicenceManagement;

using System.Collections.Generic;
using System.Linq;

using Dorlario.MachineLicenceManagement.Extensions;

public class LicenseManager: ILicenseManager
{
    public LicenseManager()
    {
    }

    /// <summary>
    /// Among the valid licences for the product, returns the one with the latest ValidUntil; if
    /// there is none, it returns LicenseInfo("no key found").
    /// </summary>
    public LicenseInfo GetLicenseInfo(ProductIds licensedProductId)
    {
        return GetLicenses()
               .Where(x => x.LicensedProductId == licensedProductId)
               .OrderByDescending(x => x.ValidUntil)
               .FirstOrDefault()
               ?? new LicenseInfo("no key found");
    }

    public string GetLicenseRequest(ProductIds productId = ProductIds.MaxValue, string machineId = "")
    {
        ICryptoLib cry = new CryptoLibV2();
        return cry.GenerateLicenceRequest(machineId, (int)productId);
    }

    /// <summary>
    /// This is a lazy iterator, so the repository scan runs only when it is enumerated. Each
    /// licence is tried with CryptoLibV2, then CryptoLibV1 if included; the first valid result is
    /// yielded, so there is at most one LicenseInfo per licence.
    /// </summary>
    public IEnumerable<LicenseInfo> GetLicenses(bool skipCryptoLib1 = true, bool skipHardwareV1 = true, bool skipHardwareV2 = true)
    {
        var licences       = new LicenceRepository().GetLicences();
        var cryptoLibs     = skipCryptoLib1 ? new ICryptoLib[] { new CryptoLibV2() } : new ICryptoLib[] { new CryptoLibV2(), new CryptoLibV1() };
        var hardwareIds    = new HardwareInformation().GetPossibleSerials(skipHardwareV1, skipHardwareV2);

        foreach (var lic in licences)
        {
            foreach (var cryptoLib in cryptoLibs)
            {
                var r = cryptoLib.CheckKey(lic.Key, lic.maschid, hardwareIds, lic.Identifier, false);
                if (r.IsValid)
                {
                    yield return new LicenseInfo(r);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// The test key is valid until the end of next month and uses a fixed customer, a fixed machine
    /// id and the first hardware serial. Only file content is returned; IsTestLicence makes a later
    /// SaveToFile count it.
    /// </summary>
    public string GetTestLicense(ProductIds productId)
    {
        ICryptoLib cry   = new CryptoLibV2();

        var validUntil   = System.DateTime.Now.RoundToEndOfNextMonth();
        var customer     = "Testcustomer";
        var machineId    = "123";

        string hardwareId = new HardwareInformation().GetPossibleSerials(true, true).FirstOrDefault();
        string key = cry.GenerateKey(customer, machineId, hardwareId, System.DateTime.Now, validUntil, (int)productId);

        var lic = new LicenceImport()
        {
            Key         = key,
            maschid     = machineId,
            Customer    = customer,
            IsTestLicence = true
        };
        return lic.ToFileContent();
    }

    public LicenseSaveResult SaveLicense(string fileContent)
    {
        var lic             = LicenceImport.FromFileContent(fileContent);
        var cryptoLibV2     = new CryptoLibV2();
        // The key is checked with CryptoLibV2 against all hardware serial variants, and on success
        // the identifier and expiry from the check are copied into the licence before saving. The
        // repository result, such as NumberOfTestLicencesExceeded, is passed through.
        var licVal          = cryptoLibV2.CheckKey(lic.Key, lic.maschid, new HardwareInformation().GetPossibleSerials(false, false), lic.Identifier, false);

        if (licVal.ErrorCode == default && licVal.IsValid)
        {
            lic.Identifier      = licVal.Identifier;
            lic.validDate       = licVal.ValidUntil;
            var saveResult      = new LicenceRepository().SaveLicence(lic);
            return new LicenseSaveResult(licVal, saveResult);
        }

        return new LicenseSaveResult(licVal, LicenseSaveResult.LicenseSaveErrorCode.InvalidKey);
    }
}
