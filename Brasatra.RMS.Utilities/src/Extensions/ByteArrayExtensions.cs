/*
 * Renders a byte array as uppercase hexadecimal with two digits per byte and no separators.
 */
namespace Brasatra.RMS.Utilities.Extensions;

public static class ByteArrayExtensions
{
    public static string ToHexString(this byte[] bytes)
    {
        return string.Join(string.Empty, bytes.Select(b => b.ToString("X2")));
    }
}
