/*
 * Extension helpers for the licence code: Unix-second timestamps, a month-end expiry cutoff, MAC
 * and IPv4 strings from network adapters, a string splitter, stream copying and hex formatting of
 * byte arrays. Each method stands alone, with no shared state beyond the epoch field.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;

namespace Dorlario.MachineLicenceManagement.Extensions;

public static class Extensions
{
    /// <summary>
    /// Its Kind is Unspecified, so the conversions below compare against it as if it were UTC.
    /// </summary>
    public static readonly DateTime UnixEpoch = new(1970, 01, 01);

    public static long ToUnixTimestamp(this DateTime value)
    {
        // The value is converted to UTC first, and the cast drops any fractional second.
        return (long)value.ToUniversalTime().Subtract(UnixEpoch).TotalSeconds;
    }

    public static DateTime ParseUnixTimestamp(this long timestamp)
    {
        // ToLocalTime treats the Unspecified result as UTC, so a round trip gives local time.
        return UnixEpoch.AddSeconds(timestamp).ToLocalTime();
    }

    /// <summary>
    /// The day and time are dropped. A date in mid-March becomes 1 March, then 1 May, then 23:59:59
    /// on 30 April.
    /// </summary>
    public static DateTime RoundToEndOfNextMonth(this DateTime dateTime)
    {
        var roundedDateTime = new DateTime(dateTime.Year, dateTime.Month, 1);
        roundedDateTime = roundedDateTime.AddMonths(2).AddSeconds(-1);
        return roundedDateTime;
    }

    public static string GetMacString(this System.Net.NetworkInformation.NetworkInterface nic)
    {
        var bytes = nic.GetPhysicalAddress().GetAddressBytes();
        // Gives upper-case byte pairs joined by colons, or an empty string for an empty address.
        return string.Join(":", bytes.Select(x => x.ToString("X2")).ToArray());
    }

    public static IEnumerable<string> GetIpAddresses(this System.Net.NetworkInformation.NetworkInterface nic)
    {
        // Only IPv4 unicast addresses are kept, and they are enumerated lazily.
        return nic.GetIPProperties().UnicastAddresses.Where(x => x.Address.AddressFamily == AddressFamily.InterNetwork).Select(x => x.Address.ToString());
    }

    /// <summary>
    /// For example, "abc=def" with "=" returns "abc" and sets remaining to "def". If there is no
    /// match, it returns the whole input and remaining is empty.
    /// </summary>
    public static string ReadUntil(this string inputString, string match, out string remaining)
    {
        var result = new StringBuilder();
        var rest = new StringBuilder();
        var i = 0;

        while (i < inputString.Length && !result.ToString().EndsWith(match))
            result.Append(inputString[i++]);

        while (i < inputString.Length)
            rest.Append(inputString[i++]);

        remaining = rest.ToString();
        return result.ToString().EndsWith(match) ? result.Remove(result.Length - match.Length, match.Length).ToString() : result.ToString();
    }

    /// <summary>
    /// Copies until Read returns 0. Neither stream is rewound, flushed or closed.
    /// </summary>
    public static void CopyStream(this Stream input, Stream output)
    {
        var buffer = new byte[4096];
        int bytesRead;

        while ((bytesRead = input.Read(buffer, 0, buffer.Length)) > 0)
            output.Write(buffer, 0, bytesRead);
    }

    /// <summary>
    /// Splits the hex digits into groups of five, so 4 bytes give "XXXXX" and "XXX". A positive
    /// groups value stops after that many groups. If the digit count is a multiple of five and
    /// there is no limit, the split ends with an empty element.
    /// </summary>
    public static string[] ToHexGroups(this byte[] bytes, int groups = 0)
    {
        var hex = BitConverter.ToString(bytes).Replace("-", "");
        var sb = new StringBuilder();
        var count = 0;

        for (var i = 0; i < hex.Length; i++)
        {
            sb.Append(hex[i]);

            // In C#, negative remainders are nonzero, so indexes 0 to 3 are skipped and a dash
            // follows each index 4, 9, 14 and so on.
            if ((i - 4) % 5 != 0)
                continue;

            count++;
            if (groups > 0 && count >= groups)
                break;
            sb.Append("-");
        }

        return sb.ToString().Split('-');
    }

    public static string ToHexString(this byte[] bytes)
    {
        return string.Join(":", bytes.Select(x => x.ToString("X2")).ToArray());
    }
}
