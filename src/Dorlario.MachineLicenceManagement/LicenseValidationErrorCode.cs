/*
 * Validation outcomes: zero means success, and each failure has its own negative value.
 */
namespace Dorlario.MachineLicenceManagement;

public enum LicenseValidationErrorCode
{
    None = 0,
    InvalidKey = -1,
    InvalidHardwareId = -2,
    InvalidMachineId = -3,
    InvalidDate = -4,
    LicenseExpired = -5
}
