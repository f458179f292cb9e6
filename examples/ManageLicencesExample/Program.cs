/*
 * Runs the licence dialog, then prints the licence check's result and the options named by its
 * bits.
 */
using System;
using System.Collections;

using Dorlario.MachineLicenceManagement;

namespace ManageLicencesExample
{
    /// <summary>
    /// The host's part: show the licence dialog, then read what is licensed.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            using (var dialog = new ManageLicences())
            {
                dialog.ShowDialog();
            }

            int permissions = CryptoLib.CheckLicence(out int remainingDays);
            Console.WriteLine($"Licensed options ({permissions}), remaining days {remainingDays}:");
            // The int becomes a 32-bit BitArray with bit 0 its lowest bit, so permissions 5 sets
            // bits 0 and 2.
            foreach (var option in CryptoLib.LicencedOptions(new BitArray(new[] { permissions })))
            {
                Console.WriteLine("  " + option);
            }
        }
    }
}
