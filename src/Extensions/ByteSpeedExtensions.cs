using System.Globalization;

namespace Cross_Platform.FenviFen.VPN.Extensions;

public static class ByteSpeedExtensions
{
    private static readonly string[] Prefixes = { "", "K", "M", "G", "T" };

    /// <summary>
    /// Divides by step while the value is at least step, through the prefixes K, M, G and T,
    /// and prints at most two decimals: 250000 with ("Bps", 1024) gives "244.14 KBps".
    /// </summary>
    public static string ConvertByteSpeed(this long value, string unit, int step)
    {
        double number = value;
        int prefix = 0;
        while (number >= step && prefix < Prefixes.Length - 1)
        {
            number /= step;
            prefix++;
        }

        return $"{number.ToString("0.##", CultureInfo.InvariantCulture)} {Prefixes[prefix]}{unit}";
    }
}
