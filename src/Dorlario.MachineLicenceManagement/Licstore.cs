/*
 * Persists licensing state as key=value lines: the test licence counter, the Unix timestamp of the
 * last test licence, and one IDENTIFIER_ line per licence key. LoadFromFile creates the file if it
 * is missing and retries failed reads up to ten times, 100 ms apart. Save rewrites the whole file
 * with the same retry loop and marks it hidden. Instances come only from LoadFromFile, so the file
 * name is set before Save is called.
 */
namespace Dorlario.MachineLicenceManagement;

using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

using Dorlario.MachineLicenceManagement.Extensions;

public class Licstore
{
    private const string IDENTIFIER = "IDENTIFIER_";

    public int TestLicCounter { get; set; }
    /// <summary>
    /// Defaults to the current time when the file has no timestamp line.
    /// </summary>
    public long TestLicTimeStamp { get; set; } = DateTime.UtcNow.ToUnixTimestamp();
    public Dictionary<string, string> Identifiers { get; set; } = new Dictionary<String, string>();

    private string filename;

    private Licstore() { }
    public static Licstore LoadFromFile(string filename)
    {
        var licstore = new Licstore();
        licstore.filename = filename;

        var lines = new System.Collections.Generic.List<string>();

        // If every attempt fails, the store is returned with defaults plus whatever was parsed
        // before the failure.
        for (int retry = 10; retry > 0; retry--)
        {
            try
            {
                using (var file = File.Open(filename, FileMode.OpenOrCreate, FileAccess.Read, FileShare.Read))
                {
                    using (var sr = new StreamReader(file))
                    {
                        while (!sr.EndOfStream)
                        {
                            lines.Add(sr.ReadLine());
                        }
                    }
                }

                foreach (var line in lines)
                {
                    // Matching is by prefix, so any line beginning with the property name is read
                    // as that setting.
                    if (line.StartsWith(nameof(TestLicCounter)))
                    {
                        licstore.TestLicCounter = Convert.ToInt32(ParseValue(line));
                    }

                    if (line.StartsWith(nameof(TestLicTimeStamp)))
                    {
                        licstore.TestLicTimeStamp = Convert.ToInt64(ParseValue(line));
                    }

                    if (line.StartsWith(IDENTIFIER))
                    {
                        // The key is the text between the prefix and the first "=", and the value
                        // is the text after that "=" as returned by ParseValue.
                        string key = line.Substring(IDENTIFIER.Length).Split('=')[0];
                        string value = ParseValue(line);
                        licstore.Identifiers.Add(key, value);
                    }
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine($"Exception in reading licstore ({retry} remain): " + ex.ToString());
                Thread.Sleep(100);
                continue;
            }

            break;
        }



        return licstore;
    }

    public void Save()
    {
        List<string> persistableThings = new List<string>();
        persistableThings.Add($"{nameof(TestLicCounter)}={TestLicCounter}");
        persistableThings.Add($"{nameof(TestLicTimeStamp)}={TestLicTimeStamp}");

        foreach (var key in Identifiers)
        {
            persistableThings.Add(IDENTIFIER + key.Key + "=" + key.Value);
        }
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(filename)));
        // FileMode.Create truncates the file on each attempt. If all ten attempts fail, the
        // failure is only written to the console and not reported to the caller.
        for (int retry = 10; retry > 0; retry--)
        {
            try
            {
                using (var file = File.Open(filename, FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    using (var sw = new StreamWriter(file))
                    {
                        foreach (var thing in persistableThings)
                            sw.WriteLine(thing);
                    }
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine($"Exception in writing licstore ({retry} remain): " + ex.ToString());
                Thread.Sleep(100);
                continue;
            }
            break;
        }
        try
        {
            FileInfo fileinfo = new FileInfo(filename);
            // This replaces all existing attributes with Hidden alone; any failure is ignored.
            fileinfo.Attributes = FileAttributes.Hidden;
        }
        catch { }
    }

    /// <summary>
    /// Takes the part between the first and second separator, trimmed: "TestLicCounter= 2 " gives
    /// "2" and "IDENTIFIER_k=a=b" gives "a".
    /// </summary>
    private static string ParseValue(string keyValuePair, char separator = '=') => keyValuePair.Split(separator)[1].Trim();
}
