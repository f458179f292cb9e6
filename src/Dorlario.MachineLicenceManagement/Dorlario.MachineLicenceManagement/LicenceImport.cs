/*
 * Holds one licence record as read from or written to a licence file. ToFileContent and
 * FromFileContent convert it to and from tab-separated name/value lines in a fixed order.
 */
using System;
using System.Collections;
using System.Linq;

namespace Dorlario.MachineLicenceManagement
{
    public class LicenceImport
    {
        public string Filename { get; set; }

        public string maschid { get; set; }

        public DateTime validDate { get; set; }

        public string Key { get; set; }

        public BitArray permissions { get; set; }

        public string Customer { get; set; }

        public string Location { get; set; }

        public string Identifier { get; set; }

        public bool IsTestLicence { get; set; }

        public LicenceImport()
        {
            IsTestLicence = false;
        }


        /// <summary>
        /// Generiert einen Dateiinhalt aus der aktuellen Lizenz
        /// </summary>
        /// <returns></returns>
        public string ToFileContent()
        {
            // Writes six lines in the order Customer, Location, MachineID, ValidDate, LicenceKey,
            // IsTestLicence; FromFileContent reads them back by position, not by name.
            var res =
                $"Customer\t{Customer}{Environment.NewLine}" +
                $"Location\t{Location}{Environment.NewLine}" +
                $"MachineID\t{maschid}{Environment.NewLine}" +
                $"ValidDate\t{validDate.ToShortDateString()}{Environment.NewLine}" +
                $"LicenceKey\t{Key}{Environment.NewLine}" +
                $"IsTestLicence\t{IsTestLicence}{Environment.NewLine}";

            return res;
        }


        public static LicenceImport FromFileContent(string fileContent)
        {
            // Empty lines are dropped before indexing, so a blank line in the middle does not
            // shift the positions read below.
            var fileLines = fileContent.Replace("\r\n", "\n").Split('\n').Where(x => !string.IsNullOrEmpty(x)).ToArray();

            try
            {
                if (fileLines.Take(5).All(x => x.Contains('\t')))
                {
                    var customer = fileLines[0].Split('\t')[1];
                    var machId = fileLines[2].Split('\t')[1];
                    var licKey = fileLines[4].Split('\t')[1];
                    var isTest = false;

                    if (fileLines.Length > 5)
                    {
                        // If the sixth value cannot be parsed, isTest stays false.
                        bool.TryParse(fileLines[5].Split('\t')[1], out isTest);
                    }

                    return new LicenceImport
                    {
                        Customer = customer,
                        maschid = machId,
                        IsTestLicence = isTest,
                        Key = licKey
                    };
                }
            }
            catch 
            {
                
            }

            // Any malformed content gives an empty LicenceImport instead of null or an exception.
            return new LicenceImport();
        }
    }
}
