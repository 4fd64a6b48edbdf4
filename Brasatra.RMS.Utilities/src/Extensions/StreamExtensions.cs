namespace Brasatra.RMS.Utilities.Extensions;

public static class StreamExtensions
{
    /// <summary>
    /// Reads exactly count bytes; throws EndOfStreamException when the stream ends before.
    /// </summary>
    public static byte[] ReadByteArray(this Stream stream, int count)
    {
        var buffer = new byte[count];
        stream.ReadExactly(buffer);
        return buffer;
    }

    /// <inheritdoc cref="ReadByteArray"/>
    public static async Task<byte[]> ReadBytesAsync(this Stream stream, int count)
    {
        var buffer = new byte[count];
        await stream.ReadExactlyAsync(buffer);
        return buffer;
    }
}
