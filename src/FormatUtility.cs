using System;
using System.Globalization;

public static class FormatUtility
{
    private static readonly string[] Units = { "B", "KB", "MB", "GB", "TB" };

    /// <summary>
    /// Writes a byte count in the largest unit that keeps it at 1 or more, rounded to the given
    /// decimals. Example: 1536 bytes with 2 decimals gives "1.5KB".
    /// </summary>
    public static string FormatSize(long bytes, int decimals)
    {
        double size = bytes;
        int unit = 0;
        while (size >= 1024d && unit < Units.Length - 1)
        {
            size /= 1024d;
            unit++;
        }
        return Math.Round(size, decimals).ToString(CultureInfo.InvariantCulture) + Units[unit];
    }
}
