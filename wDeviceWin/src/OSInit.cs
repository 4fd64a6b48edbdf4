namespace wDeviceWin
{
    /// <summary>
    /// OS implementation for Windows.
    /// </summary>
    public static class OSInit
    {
        /// <summary>
        /// Initialize all implementations for Windows.
        /// </summary>
        public static void InitWindows()
        {
            // Call once at startup, before shared code reaches OSImpl.File, XMLSerialization or
            // UdpDiscovery; each assignment replaces any earlier one.
            wDevicePortable.PlattformImplementations.OSImpl.File = new WinFile();
            wDevicePortable.PlattformImplementations.OSImpl.XMLSerialization = new WinXMLSerialization();
            wDevicePortable.PlattformImplementations.OSImpl.UdpDiscovery = new WinUDPDiscovery();           
        }
    }
}
