/*
 * Converts IP addresses both ways between System.Net.IPAddress and the wDevicePortable model type
 * by copying address bytes; null maps to the target's Any.
 */
using System.Net;

public static class IPExtensions
{
    public static IPAddress WinIP(this wDevicePortable.Model.IPAddress ip)
    {
        if (ip == null) return IPAddress.Any;
        return new IPAddress(ip.GetAddressBytes());
    }
    public static wDevicePortable.Model.IPAddress RMSIP(this IPAddress ip)
    {
        if (ip == null) return wDevicePortable.Model.IPAddress.Any;
        return new wDevicePortable.Model.IPAddress(ip.GetAddressBytes());
    }
}
