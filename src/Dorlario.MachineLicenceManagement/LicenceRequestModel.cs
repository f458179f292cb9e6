/*
 * Parses a licence request text whose first line is free information and whose next three lines
 * are tab-separated label/value pairs for machine, product number and serial.
 */
namespace Dorlario.MachineLicenceManagement;

using System;

public class LicenceRequestModel
{
    public string Information { get; set; } = "";
    public string Machine { get; set; } = "";
    public int RequestedLicense { get; set; } = -1;
    public string SerialNo { get; set; } = "";
    public ProductIds ProductId
    {
        get => (ProductIds)RequestedLicense;
    }

    public static LicenceRequestModel FromLrqFilecontent(string input)
    {
        // Fewer than four lines or a missing tab throws IndexOutOfRangeException, and a
        // non-numeric product throws FormatException.
        var lines = input.Replace("\r\n", "\n").Split('\n');
        return new LicenceRequestModel()
               {
                   Information = lines[0],
                   Machine = lines[1].Split('\t')[1],
                   RequestedLicense = Convert.ToInt32(lines[2].Split('\t')[1]),
                   SerialNo = lines[3].Split('\t')[1]
               };
    }
}
