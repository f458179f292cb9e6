/*
 * Contract for licence cryptography: producing a request string from a machine and product,
 * issuing a key bound to a customer, a hardware ID and a validity window, and checking a key
 * against candidate hardware IDs.
 */
using System;
using System.Collections.Generic;

namespace Dorlario.MachineLicenceManagement;

public interface ICryptoLib
{
    string GenerateLicenceRequest(string machineId, int licensedProductId);

    string GenerateKey(string customer, string machineId, string hardwareId, DateTime validAfter,
                       DateTime validUntil, int licensedProductId);

    LicenseValidationResult CheckKey(string key, string machineId, IEnumerable<string> possibleHardwareIds,
                                     string identifier, bool doNotCheckHardwareId = false);
}
