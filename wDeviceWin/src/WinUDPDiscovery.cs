using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading.Tasks;
using wDevicePortable.Driver;
using wDevicePortable.Model;
using wDevicePortable.PlattformImplementations;
using wDevicePortable.PortDriver;
using IPAddress = System.Net.IPAddress;

namespace wDeviceWin
{
    /// <summary>
    /// Finds devices by sending one DISCOVER frame as a UDP broadcast to port 502 and collecting
    /// replies until a receive times out; WriteConfig sends a CONFIG frame the same way.
    /// </summary>
    class WinUDPDiscovery : IUdpDiscovery
    {

        /// <summary>
        /// Destination port of every request; replies arrive at the client's own local port, not at
        /// 502. WDEVICE_UDP_PORT gives another one (tests on a free port).
        /// </summary>
        private static readonly int MCPORT = int.TryParse(Environment.GetEnvironmentVariable("WDEVICE_UDP_PORT"), out var port) ? port : 502;                                           // Multicast port
        /// <summary>
        /// Group joined on each socket, although the requests themselves go to the limited
        /// broadcast address, not to this group. WDEVICE_UDP_MULTICAST=127.0.0.1 joins no group (runs and tests).
        /// </summary>
        private static readonly IPAddress MCIP = IPAddress.Parse(Environment.GetEnvironmentVariable("WDEVICE_UDP_MULTICAST") ?? "224.0.5.128");            // Multicast ip address
        /// <summary>
        /// Destination of every request; WDEVICE_UDP_BROADCAST=127.0.0.1 keeps discovery on the loopback interface.
        /// </summary>
        private static readonly IPAddress BCIP = IPAddress.Parse(Environment.GetEnvironmentVariable("WDEVICE_UDP_BROADCAST") ?? "255.255.255.255");

        public List<UdpDiscoveryAnswer> Discover(bool bindClient = true)
        { 
            // A send timeout of 0 leaves the socket default; replies are awaited for 2000 ms per
            // interface.
            return Discover(0, 2000, bindClient);            
        }

        /// <summary>
        /// Discover slaves on each active network interface.
        /// The multicast time to live is limited to 64.
        /// </summary>
        public List<UdpDiscoveryAnswer> Discover(int sendTimeout, int receiveTimeout, bool bindClient = true)
        {            
            NetworkInterface[] ifaces = NetworkInterface.GetAllNetworkInterfaces();
            // Shared by the parallel workers below, so every Add goes through lock(result).
            List<UdpDiscoveryAnswer> result = new List<UdpDiscoveryAnswer>();

            // Preset Ethernet, WLAN and unknown interfaces only
            NetworkInterfaceType[] allowInterfaceTypes = IPAddress.IsLoopback(BCIP) ? new[] { NetworkInterfaceType.Loopback } : new[] { NetworkInterfaceType.Ethernet, NetworkInterfaceType.Wireless80211,  NetworkInterfaceType.Unknown };

            // Interfaces are probed in parallel, so the whole call takes about one receive timeout
            // rather than one per interface. A device reachable through two interfaces appears
            // twice in the result.
            Parallel.ForEach(ifaces, iface =>
            {
                // Ignore all disallowed interfaces
                if (!allowInterfaceTypes.Contains(iface.NetworkInterfaceType)) return;

                // Ignore all disabled networks
                if (iface.OperationalStatus != OperationalStatus.Up) return;

                // Get the real interface ip-address of the current interface
                var ip = iface
                    .GetIPProperties()
                    .UnicastAddresses
                    .Where(ua => ua.Address.AddressFamily == AddressFamily.InterNetwork)
                    .FirstOrDefault();

                // Only the first IPv4 unicast address is used; an interface with only IPv6
                // addresses is skipped.
                if (ip == null) return;

                // Get the interface properties
                var props = iface.GetIPProperties().GetIPv4Properties();

                // Ignore all interfaces that do not support ipv4
                if (props == null) return;
                                      
                // Any failure, including setup or send, just yields no answers for this interface.
                try
                {
                    // Create a udp client.
                    using (UdpClient sender = new UdpClient())
                    {
                        ConfigureUdpClientForMulticast(sender, props, ip, bindClient);

                        byte[] data = SetupDiscoveryPackage();

                        // Set the send timeout
                        if (sendTimeout > 0) sender.Client.SendTimeout = sendTimeout;

                        // Send broadcast package on port 502
                        sender.Send(data, data.Length, new IPEndPoint(BCIP, MCPORT));

                        // Set the receive timeout and receive all discovered clients
                        sender.Client.ReceiveTimeout = receiveTimeout;
                        // Each reply restarts the receive wait, so this returns only after
                        // receiveTimeout passes with no reply.
                        ReceiveAnswer(sender, ip, result);
                    }
                }
                catch (Exception)
                {
                    // Ignore all errors
                }
            });
            // The order of entries depends on thread timing and reply arrival.
            return result;
        }

        private static void ConfigureUdpClientForMulticast(UdpClient sender, IPv4InterfaceProperties props,
            UnicastIPAddressInformation ip, bool bindClient)
        {
            sender.EnableBroadcast = true;

            // Select current interface for multicasting
            sender.Client.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastInterface,
                IPAddress.HostToNetworkOrder(props.Index));

            // Joins the group on this interface's address, so traffic sent to that group is
            // received here too.
            if (!IPAddress.IsLoopback(MCIP)) sender.JoinMulticastGroup(MCIP, ip.Address);

            // Bind to a port to receive answer
            if (bindClient)
            {
                // Port 0 picks a free port, and binding to the interface address ties replies to
                // this interface. Without it the first Send binds to any local address.
                sender.Client.Bind(new IPEndPoint(ip.Address, 0));
            }

            // Network limit for a multicast is 64
            sender.Client.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastTimeToLive, 64);
        }

        /// <summary>
        /// The DISCOVER request has an empty payload; the frame layout comes from
        /// RoModbusProtocoll.
        /// </summary>
        private static byte[] SetupDiscoveryPackage()
        {
            byte[] data;
            using (MemoryStream ms = new MemoryStream())
            {
                // Write discovery package
                new RoModbusProtocoll().WriteMessageToStream(true, (byte)ModbusFunc.DISCOVER, new byte[0], ms);
                data = ms.ToArray();
            }
            return data;
        }

        private static void ReceiveAnswer(UdpClient sender, UnicastIPAddressInformation ip,
            List<UdpDiscoveryAnswer> result)
        {
            // Ends only when Receive throws. A receive timeout of 0 or less means no timeout, so
            // the loop then waits for ever.
            while (true)
            {
                try
                {
                    // Wait for answer from remote
                    IPEndPoint ep = new IPEndPoint(IPAddress.Any, 0);
                    byte[] b = sender.Receive(ref ep);

                    // Only two reply sizes are accepted. 37 bytes is an 11-byte header plus a
                    // 26-byte body (11 + 26 = 37); other sizes are dropped without notice.
                    if (b.Length == 37)
                    {
                        byte[] deserializeBuffer = new byte[26];
                        Array.Copy(b, 11, deserializeBuffer, 0, 26);
                        // Records which local address saw the reply, so that WriteConfig can later
                        // pick the same interface.
                        UdpDiscoveryAnswer answer = new UdpDiscoveryAnswer { LocalInterfaceAddres = new wDevicePortable.Model.IPAddress(ip.Address.GetAddressBytes()) };
                        answer.DeserializeReadAnswer(deserializeBuffer);

                        lock (result) result.Add(answer);
                    }
                    else if (b.Length == 40)
                    {
                        // Second layout: the same 11-byte header plus a 29-byte body (11 + 29 =
                        // 40), read by DeserializeReadAnswerV2.
                        byte[] deserializeBuffer = new byte[29];
                        Array.Copy(b, 11, deserializeBuffer, 0, 29);
                        UdpDiscoveryAnswer answer = new UdpDiscoveryAnswer { LocalInterfaceAddres = new wDevicePortable.Model.IPAddress(ip.Address.GetAddressBytes()) };
                        answer.DeserializeReadAnswerV2(deserializeBuffer);

                        lock (result) result.Add(answer);
                    }
                }
                catch (Exception ex)
                {
                    // The normal end-of-wait timeout also lands here, so this prints once per
                    // interface on every run.
                    Console.WriteLine($"Exception happened : {ex}");

                    // Stop receiving and return the result
                    break;
                }
            }
        }

        /// <summary>
        /// Discover slaves on the interface with the given ip-address.
        /// </summary>
        public List<UdpDiscoveryAnswer> DiscoverOnSpecificInterfaceIp(wDevicePortable.Model.IPAddress interfaceAddr, bool bindClient = true)
        {
            // Unlike Discover, Unknown-type interfaces are not matched, no multicast group or TTL
            // is set, and the wait is fixed at 2000 ms.
            List<UdpDiscoveryAnswer> result = new List<UdpDiscoveryAnswer>();

            // Search for the interface with the specified IP address
            var iface = NetworkInterface.GetAllNetworkInterfaces()
                .Where(i => IPAddress.IsLoopback(BCIP) ? i.NetworkInterfaceType == NetworkInterfaceType.Loopback : (i.NetworkInterfaceType == NetworkInterfaceType.Ethernet || i.NetworkInterfaceType == NetworkInterfaceType.Wireless80211))
                .Where(i => i.OperationalStatus == OperationalStatus.Up)
                .Where(i => i.GetIPProperties().GetIPv4Properties() != null)
                .Where(i => i.GetIPProperties().UnicastAddresses.Any(ua => object.Equals(ua.Address, new IPAddress(interfaceAddr.GetAddressBytes())))) // Filter by specific IP address
                .FirstOrDefault();

            // If no up Ethernet or WLAN interface carries this address, the result is an empty
            // list, not an error. Errors from Send below reach the caller.
            if (iface != null)
            {
                // Create a udp client.
                using UdpClient sender = new UdpClient();
                sender.EnableBroadcast = true;
 
                if (bindClient)
                {
                    // Bind to the specified IP address
                    sender.Client.Bind(new IPEndPoint(new IPAddress(interfaceAddr.GetAddressBytes()), 0));
                }

                // Now, setup a discovery package
                byte[] data = null;
                using (MemoryStream ms = new MemoryStream())
                {
                    // Write discovery package 
                    new RoModbusProtocoll().WriteMessageToStream(true, (byte)ModbusFunc.DISCOVER, new byte[0], ms);
                    data = ms.ToArray();
                }
                sender.Send(data, data.Length, new IPEndPoint(BCIP, MCPORT));

                // Set the receive timeout and receive all discovered clients
                sender.Client.ReceiveTimeout = 2000;
                while (true)
                {
                    try
                    {
                        // Wait for answer from remote
                        IPEndPoint ep = new IPEndPoint(IPAddress.Any, 0);
                        byte[] b = sender.Receive(ref ep);
                        if (b.Length == 37)
                        {
                            byte[] deserializeBuffer = new byte[26];
                            Array.Copy(b, 11, deserializeBuffer, 0, 26);
                            UdpDiscoveryAnswer answer = new UdpDiscoveryAnswer { LocalInterfaceAddres = interfaceAddr };
                            answer.DeserializeReadAnswer(deserializeBuffer);
                            lock (result) result.Add(answer);
                        }
                        else if (b.Length == 40)
                        {
                            byte[] deserializeBuffer = new byte[29];
                            Array.Copy(b, 11, deserializeBuffer, 0, 29);
                            UdpDiscoveryAnswer answer = new UdpDiscoveryAnswer { LocalInterfaceAddres = interfaceAddr };
                            answer.DeserializeReadAnswerV2(deserializeBuffer);
                            lock (result) result.Add(answer);
                        }
                    }
                    catch
                    {
                        // Stop receiving and return the result
                        break;
                    }
                }
                sender.Close();
            }

            return result;
        }
        
        /// <summary>
        /// One-way send: no reply is read, so delivery is not confirmed. If
        /// cfg.LocalInterfaceAddres matches no up Ethernet or WLAN IPv4 address, nothing is sent
        /// and no error is raised.
        /// </summary>
        public void WriteConfig(UdpDiscoveryAnswer cfg, bool bindClient = true)
        {
            var iface = NetworkInterface.GetAllNetworkInterfaces()
              .Where(i => IPAddress.IsLoopback(BCIP) ? i.NetworkInterfaceType == NetworkInterfaceType.Loopback : (i.NetworkInterfaceType == NetworkInterfaceType.Ethernet || i.NetworkInterfaceType == NetworkInterfaceType.Wireless80211))
              .Where(i => i.OperationalStatus == OperationalStatus.Up)
              .Where(i => i.GetIPProperties().GetIPv4Properties() != null)
              .Where(i => i.GetIPProperties().UnicastAddresses.Any(ua => object.Equals(ua.Address, new IPAddress(cfg.LocalInterfaceAddres.GetAddressBytes()))))
              .FirstOrDefault();

            if (iface != null)
            {
                // Create a udp client.
                using UdpClient sender = new UdpClient();
                sender.EnableBroadcast = true;

                // Select current interface for multicasting
                sender.Client.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastInterface, IPAddress.HostToNetworkOrder(iface.GetIPProperties().GetIPv4Properties().Index));
                if (!IPAddress.IsLoopback(MCIP)) sender.JoinMulticastGroup(MCIP, new IPAddress(cfg.LocalInterfaceAddres.GetAddressBytes()));

                if (bindClient)
                {
                    // Bind to random free port
                    sender.Client.Bind(new IPEndPoint(new IPAddress(cfg.LocalInterfaceAddres.GetAddressBytes()), 0));
                }

                // Network limit for a multicast is 64
                sender.Client.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastTimeToLive, 64);

                // Now, setup a discovery package
                byte[] data = null;
                using (MemoryStream ms = new MemoryStream())
                {
                    RoModbusProtocoll protocoll = new RoModbusProtocoll();
                    // The payload holds whatever cfg contains at this moment, so edit cfg before
                    // calling.
                    byte[] setupConfig = cfg.SerializeWriteParameter();
                    protocoll.WriteMessageToStream(true, (byte)ModbusFunc.CONFIG, setupConfig, ms);
                    data = ms.ToArray();
                }

                // Send broadcast package
                sender.Send(data, data.Length, new IPEndPoint(BCIP, MCPORT));                
                sender.Close();
            }
        }
    }
}
