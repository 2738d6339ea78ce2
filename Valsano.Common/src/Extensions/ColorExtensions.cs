/*
 * Formats a color as "#RRGGBB", dropping alpha; R=255, G=0, B=128 gives "#FF0080".
 */
using System.Drawing;

namespace Valsano.Common.Extensions
{
    public static class ColorExtensions
    {
        public static string ToHex(this Color c) => $"#{c.R:X2}{c.G:X2}{c.B:X2}";
    }
}
