/*
 * Finds a free TCP port by binding an IPv4 loopback socket to port 0 and reading the port the OS
 * assigned.
 */
using System.Net;
using System.Net.Sockets;

namespace Brasatra.RMS.Utilities.Network;

public static class PortUtility
{
    static readonly IPEndPoint _defaultLoopbackEndpoint = new IPEndPoint(IPAddress.Loopback, port: 0);

    public static int GetFreeDynamicTcpPort()
    {
        using (Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
        {
            socket.Bind(_defaultLoopbackEndpoint);
            // The socket is disposed on return, which releases the port for the caller.
            return ((IPEndPoint)socket.LocalEndPoint).Port;
        }
    }
}
