/*
 * Converts MAC addresses both ways between PhysicalAddress and the wDevicePortable model type by
 * copying their address bytes; a null input yields the target type's None.
 */
using System.Net.NetworkInformation;

public static class MACExtensions
{
    public static PhysicalAddress WinMAC(this wDevicePortable.Model.PhysicalAddress mac)
    {
        if (mac == null) return PhysicalAddress.None;
        return new PhysicalAddress(mac.GetAddressBytes());
    }

    public static wDevicePortable.Model.PhysicalAddress RMSMAC(this PhysicalAddress mac)
    {
        if (mac == null) return wDevicePortable.Model.PhysicalAddress.None;
        return new wDevicePortable.Model.PhysicalAddress(mac.GetAddressBytes());
    }
}
