/*
 * Licensed product identifiers, with negative values for the undefined and invalid states.
 */
namespace Dorlario.MachineLicenceManagement;

public enum ProductIds
{
    Undefined = -2,
    Invalid = -1,
    VSD = 0,
    VSP = 1,
    HRI = 2,
    VCH = 3,
    AsymmGear = 4,
    HRIExpert = 5,
    FeedLimiter = 6,
    ClosedLoop = 7,
    ToolManagement = 8,
    HRIraw = 9,
    OPCUA = 10,
    GearCalculator = 11,
    Codebreaker = 15,

    HriSmartConnect = 5000,
    HriExpertSmartConnect = 5001,

    /// <summary>
    /// This is the largest signed 16-bit value, and it is the default product for licence requests.
    /// </summary>
    MaxValue = 32767
}
