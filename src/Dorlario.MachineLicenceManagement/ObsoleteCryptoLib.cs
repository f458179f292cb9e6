/*
 * Wraps CryptoLib.CheckLicence: one method merges its checked licences with the repository's, the
 * other combines two check results.
 */
using System;
using System.Collections.Generic;
using Dorlario.MachineLicenceManagement;

using System.Security.Cryptography;
using System.Linq;

namespace Dorlario.MachineLicenceManagement
{
    public class ObsoleteCryptoLib
    {
        
              
        public static List<Dorlario.MachineLicenceManagement.LicenceImport> GetLicenceCollection()
        {
            LicenceRepository lr = new LicenceRepository();
            List<LicenceImport> allLics = lr.GetLicences().ToList();

            int errorCode;
            List<LicenceImport> validLics;
            CryptoLib.CheckLicence(out errorCode, out validLics, false);

            // Appends repository licences whose Key is not already in validLics, so checked
            // entries come first; duplicates within allLics are kept.
            validLics.AddRange(allLics.Where(x => !validLics.Select(y => y.Key).Contains(x.Key)));

            return validLics;
        }


        public static int CheckLicenceKey(out int remainingDays)
        {
            int errorCode = 0;            

            int timeCheck;
            List<LicenceImport> licences;
            // A first result of 32768 or more adds 32768 to the second call's result, e.g. 32770
            // then 5 returns 32773.
            if (CryptoLib.CheckLicence(out timeCheck, out licences, false) >= 32768)
            {
                errorCode = 32768;
            }

            // remainingDays is set only by this second call.
            return CryptoLib.CheckLicence(out remainingDays, out licences, true) + errorCode;

        }
    }
}
