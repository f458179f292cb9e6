/*
 * Keeps licence files (*.lic) on disk and per-licence state in a Licstore file. The constructor
 * fixes the licence folder once per process and loads ".licstore" from it. GetLicences scans
 * several candidate folders, deletes extra files that share a key, attaches identifiers kept in
 * Licstore, and returns one licence per key. SaveToFile writes new files and limits test licences
 * through the Licstore counter and timestamp.
 */
namespace Dorlario.MachineLicenceManagement;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;

using static System.PlatformID;

using static Dorlario.MachineLicenceManagement.Extensions.Extensions;

public class LicenceRepository: IDisposable
{
    private const int MAXTESTLICENCES = 2;

    /// <summary>
    /// Static, so the path and its one-shot flag are shared by every instance in the process.
    /// </summary>
    private static string customLicencePath = "";
    private static bool customLicencePathSet = false;

    public static String CustomLicencePath
    {
        get => customLicencePath;
        // A second assignment throws even if the value is the same. The constructor's default
        // assignment counts as the one set, so a custom path must be assigned before the first
        // repository is created.
        set
        {
            if (customLicencePathSet)
            {
                throw new InvalidOperationException("CustomLicencePath can only be set once per application run.");
            }
            customLicencePathSet = true;
            customLicencePath = value;
        }
    }

    Licstore        Licstore { get; }
    private string  LicencePath => CustomLicencePath;

    public LicenceRepository()
    {
        if (!customLicencePathSet)
        {
            // PlatformID.Unix picks a folder under the working directory, so on such systems the
            // location depends on where the process was started.
            if (Environment.OSVersion.Platform == Unix)
            {
                CustomLicencePath = Path.Combine(Directory.GetCurrentDirectory(), ".licence");
            }
            else
            {
                CustomLicencePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "dorlario");
            }
        }

        // The folder is created first so that Licstore can open or create its file inside it.
        Directory.CreateDirectory(LicencePath);
        Licstore = Licstore.LoadFromFile(Path.Combine(LicencePath, ".licstore"));
    }

    /// <summary>
    /// Order matters: GetLicences keeps the first licence found for each key, so files under the
    /// custom path win over those in later folders.
    /// </summary>
    private string[] GetPossibleLicencePaths()
    {
        return new[] {
                         CustomLicencePath ?? "",
                         Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "dorlario"),
                         Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                         Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "dorlario"),
                         Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments),
                         System.IO.Directory.GetCurrentDirectory()
                     };
    }

    /// <summary>
    /// Only top-level *.lic files are collected, not subfolders; folders that do not exist are
    /// skipped, and the scan time goes to Trace.
    /// </summary>
    internal IEnumerable<String> GetLicenceFiles()
    {
        Stopwatch sw = new Stopwatch();
        sw.Start();

        var filenames = new List<string>();
        foreach(var path in GetPossibleLicencePaths())
        {
            if (Directory.Exists(path))
            {
                filenames.AddRange(new DirectoryInfo(path)
                                        .GetFiles("*.lic")
                                        .Select(x => x.FullName)
                                  );
            }
        }
        sw.Stop();
        System.Diagnostics.Trace.WriteLine($"Scan for lic files took {sw.ElapsedMilliseconds}ms");
        return filenames;
    }

    /// <summary>
    /// Blank lines are dropped and the rest rejoined with "\n" before parsing. A missing file or
    /// any parse exception returns null, so the caller's list can contain nulls.
    /// </summary>
    public LicenceImport? ImportFromFile(string filename)
    {
        if (File.Exists(filename))
        {
            try
            {
                var lines = File.ReadAllLines(filename).Where(x => !string.IsNullOrEmpty(x)).ToArray();
                var lic = LicenceImport.FromFileContent(string.Join("\n", lines));
                lic.Filename = filename;
                return lic;
            }
            catch
            {
            }
        }
        return null;
    }

    public LicenceImport[] GetLicences()
    {
        var licFromRegistry = ImportFromRegistry();

        var licFromFiles = GetLicenceFiles()
                                .Select(x => ImportFromFile(x))
                                .ToList();

        foreach (var lic in licFromRegistry)
        {
            if (!(licFromFiles.Any(x => x.Key == lic.Key)))
            {
                if (SaveToFile(lic) == LicenseSaveResult.LicenseSaveErrorCode.None)
                {
                    DeleteFromRegistry(lic);
                }
            }
        }

        try
        {
            // Within each key group the first file in search order is kept and the files of the
            // others are deleted. An exception stops further deletions and is ignored.
            foreach (var duplicateKeyGrp in licFromFiles.Where(x => x is not null)
                                                        .GroupBy(x => x.Key)
                        )
            {
                foreach (var duplicateLicence in duplicateKeyGrp.Skip(1))
                {
                    DeleteLicence(duplicateLicence);
                }
            }
        }
        catch
        {
        }

        // Concat enumerates the same object references held in licFromFiles, so identifiers
        // assigned below remain visible in the grouped result.
        var licences = licFromFiles.Concat(licFromRegistry);

        // Each identifier stored in Licstore for a key is copied onto every loaded licence with
        // that key.
        foreach (var identifier in Licstore.Identifiers)
        {
            foreach (var lic in licences
                                    .Where(x => x != null && x.Key == identifier.Key))
            {
                lic.Identifier = identifier.Value;
            }
        }

        // File licences come before the others in the Concat, so GroupBy plus FirstOrDefault keeps
        // the file entry for a key.
        var licm = licences
                    .Where(x => x != null)
                    .GroupBy(x => x.Key)
                    .Select(x => x.FirstOrDefault());

        if (licm == null) return null;
        return licm.ToArray();
    }

    public LicenseSaveResult.LicenseSaveErrorCode SaveLicence(LicenceImport licenceImport)
    {
        return SaveToFile(licenceImport);
    }

    /// <summary>
    /// Calls GetLicences again, which rescans and may delete duplicates, then deletes every file
    /// whose licence has this key. It returns None even when nothing matched.
    /// </summary>
    public LicenseSaveResult.LicenseSaveErrorCode DeleteLicence(string key)
    {
        foreach (var lic in GetLicences().Where(x => x.Key == key))
        {
            if (!string.IsNullOrEmpty(lic.Filename) && File.Exists(lic.Filename))
            {
                File.Delete(lic.Filename);
            }
        }

        return LicenseSaveResult.LicenseSaveErrorCode.None;
    }
    /// <summary>
    /// Returns None whether or not a file was actually deleted.
    /// </summary>
    public LicenseSaveResult.LicenseSaveErrorCode DeleteLicence(LicenceImport licenceImport)
    {
        if (!string.IsNullOrEmpty(licenceImport.Filename) && File.Exists(licenceImport.Filename))
        {
            File.Delete(licenceImport.Filename);
        }
        return LicenseSaveResult.LicenseSaveErrorCode.None;
    }

    /// <summary>
    /// For example, a counter of 1 leaves 1 and a counter of 3 leaves 0, never a negative number.
    /// </summary>
    public int RemainingTestLicences() => Math.Max(0, MAXTESTLICENCES - Licstore.TestLicCounter);

    public LicenseSaveResult.LicenseSaveErrorCode SaveToFile(LicenceImport lic, string filename = null)
    {
        if(lic.IsTestLicence)
        {
            // Once the limit is reached, a slot is freed by decrementing the counter if more than
            // three months have passed since the last test licence. Example: counter 2 with a
            // stamp four months old becomes 1, is then allowed, and goes back to 2 with a fresh
            // stamp.
            if (Licstore.TestLicCounter >= MAXTESTLICENCES)
            {
                var currentTimestamp = DateTime.UtcNow.ToUnixTimestamp();
                var timestamp = Licstore.TestLicTimeStamp.ParseUnixTimestamp();
                if (currentTimestamp > timestamp.AddMonths(3).ToUnixTimestamp())
                {
                    Licstore.TestLicCounter = Math.Max(Licstore.TestLicCounter - 1, 0);
                }
            }

            if (Licstore.TestLicCounter < MAXTESTLICENCES)
            {
                // The counter is saved before the file is written, so a failed write still uses up
                // a test slot.
                Licstore.TestLicCounter++;
                Licstore.TestLicTimeStamp = DateTime.UtcNow.ToUnixTimestamp();
                Licstore.Save();
            }
            else
            {
                return LicenseSaveResult.LicenseSaveErrorCode.NumberOfTestLicencesExceeded;
            }
        }

        try
        {
            if (string.IsNullOrEmpty(filename))
            {
                // For example, maschid "7", Customer "Test" and Location "A/B" give
                // "7_Test_A_B_<yyyyMMddHHmmss>.lic" in UTC.
                string transformedFilename = $"{lic.maschid}_{lic.Customer}_{lic.Location}_{DateTimeOffset.UtcNow.ToString("yyyyMMddHHmmss")}.lic";
                transformedFilename = transformedFilename.Replace('/', '_');

                filename = Path.Combine(LicencePath, transformedFilename);
            }
            Directory.CreateDirectory(LicencePath);
            // The replacement runs over the whole path, folder included, and uses the invalid path
            // characters rather than the invalid file name characters.
            foreach (var c in Path.GetInvalidPathChars())
                filename = filename.Replace(c, '_');

            var filecontent = lic.ToFileContent();

            File.WriteAllText(filename, filecontent, Encoding.UTF8);
            return LicenseSaveResult.LicenseSaveErrorCode.None;
        }
        catch
        {
            // Any exception while building the name or writing the file is reported as
            // ExceptionInSaveToFile instead of being thrown.
            return LicenseSaveResult.LicenseSaveErrorCode.ExceptionInSaveToFile;
        }
    }

    private LicenceImport[] ImportFromRegistry()
    {
        List<LicenceImport> licences = new List<LicenceImport>();

        return licences.ToArray();
    }

    /// <summary>
    /// Inserts or overwrites the identifier for the key and persists the Licstore right away.
    /// </summary>
    internal void SaveIdentifierToLicstore(LicenceImport licenceImport)
    {
        if (Licstore.Identifiers.ContainsKey(licenceImport.Key))
        {
            Licstore.Identifiers[licenceImport.Key] = licenceImport.Identifier;
        }
        else
        {
            Licstore.Identifiers.Add(licenceImport.Key, licenceImport.Identifier);
        }

        Licstore.Save();
    }

    internal void DeleteFromRegistry(LicenceImport lic)
    {
    }

    public void Dispose()
    {
    }
}
