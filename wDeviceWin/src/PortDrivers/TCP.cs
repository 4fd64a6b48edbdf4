/*
 * Talks to a device over a TCP socket and reports itself as Modbus TCP. The constructor splits an
 * optional port off the address, Open connects on a worker thread and waits only a bounded time,
 * and InternalClose tears the socket down and clears _Socket, which IsOpen, Read, ReadAvailable
 * and Write all check first. Write drops pending input before sending, and the reads poll
 * Available every millisecond until enough data has arrived or the timeout has passed. The static
 * GetDigiInterfaceAddresses finds devices by UDP multicast and does not use any instance.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Collections.Generic;

using wDevicePortable;
using wDevicePortable.PortDriver;
using static wDevicePortable.PortDriver.Port;

//  Ethernet port driver
namespace wDeviceWin.PortDrivers
{
    public class TCP : PortBase
    {
        private string _Address;
        private int _TcpPort;

        protected Socket _Socket;

        public override string Address
        {
            get
            {
                return _Address;
            }
        }

        public int TcpPort
        {
            get
            {
                return _TcpPort;
            }
        }

        public override bool IsOpen
        {
            get
            {
                if (_Socket == null)
                    return false;

                return _Socket.Connected;
            }
        }

        // Constructor
        public TCP(int hnd, string address)
            : base(hnd)
        {
            _Address = address;
            _TcpPort = 502; // Default

            // "host:503" becomes address "host" and port 503; without a colon the port stays 502.
            if (_Address.Contains(":"))
            {
                string[] addrAndPort = _Address.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
                _Address = addrAndPort[0];
                _TcpPort = int.Parse(addrAndPort[1]);
            }
        }

        // Open
        public override OpenResult Open(int maxWait)
        {
            _Socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

            // Connect in separate thread
            Thread connectThread = new Thread(ConnectSocket);
            connectThread.Start();
            // Join returns when the connect finishes or after 2500 + maxWait ms, so Open waits at
            // most that long plus the two 50 ms sleeps below.
            connectThread.Join(2500 + maxWait);

            // Wait for full initialization
            Thread.Sleep(50);
            _ = _Socket.Connected; // just accessing this property (and then discarding the value!), is necessary to initialize the "Socket"-class. 
            Thread.Sleep(50);
            _ = _Socket.Connected;

            if (_Socket.Connected)
            {
                return OpenResult.Success;
            }
            else
            {
                // A failed connect closes the socket and leaves _Socket null, so IsOpen is false.
                InternalClose();
                return OpenResult.PortException;
            }
        }

        // Connect Socket in separate thread (add a short timeout)
        protected virtual void ConnectSocket()
        {
            try
            {
                // Errors are swallowed here, so Open learns of a failure only by seeing Connected
                // as false.
                _Socket.Connect(Address, TcpPort);
            }
            catch (Exception) { }
        }

        // Close
        public override void Close()
        {
            InternalClose();
        }

        public override void Close(bool forcedClose)
        {
            InternalClose();
        }

        // Internal stuff
        protected void InternalClose()
        {
            if (_Socket == null)
                return;

            // Close socket
            try
            {
                // Each step has its own catch, so a failed shutdown still lets Close run, and
                // _Socket ends up null either way.
                if (_Socket.Connected)
                {
                    _Socket.Shutdown(SocketShutdown.Both);
                    _Socket.Disconnect(false);
                }
            }
            catch { }
            try
            {
                _Socket.Close();
                _Socket = null;
            }
            catch { }
            _Socket = null;
        }

        // Write
        public override int Write(byte[] data)
        {
            if (_Socket == null) return -1;
            if (!_Socket.Connected) return -1;

            // Clear Read buffer
            while (_Socket.Available > 0)
            {
                // Receiving and dropping whatever is already queued keeps stale bytes from being
                // read as the reply to this send.
                byte[] buf = new byte[_Socket.Available];
                _ = _Socket.Receive(buf);
            }

            return _Socket.Send(data);
        }

        // Read
        public override int Read(int length, ref byte[] data, int timeout)
        {
            if (_Socket == null) return -1;
            if (!_Socket.Connected) return -1;

            // Wait for data
            int startTicks = Environment.TickCount;
            // Polls every millisecond, and Ticks.TimedOut decides when timeout ms have passed
            // since startTicks.
            while ((_Socket.Available < length) && (!Ticks.TimedOut(startTicks, timeout)))
                Thread.Sleep(1);

            // Read
            if (_Socket.Available >= length)
            {
                // Receive fills up to data.Length rather than length and returns the count it
                // delivered; -1 means the socket is not open or fewer than length bytes arrived in
                // time.
                _Socket.ReceiveTimeout = timeout;

                // Read
                return _Socket.Receive(data);
            }

            return -1;
        }

        // Read available
        public override byte[] ReadAvailable(int timeout)
        {
            if (_Socket == null)
                return new byte[0];

            if (!_Socket.Connected)
                return new byte[0];

            // Wait for data
            int startTicks = Environment.TickCount;
            while ((_Socket.Available < 1) && (!Ticks.TimedOut(startTicks, timeout)))
                Thread.Sleep(1);

            // Read available
            if (_Socket.Available >= 1)
            {
                // Returns everything queued at this moment, or an empty array when nothing arrived
                // before the timeout.
                byte[] res = new byte[_Socket.Available];
                _ = _Socket.Receive(res);
                return res;
            }

            return new byte[0];
        }

        // Set config
        public override void SetConfig(string config)
        {
        }

        public override bool IsModubsTCP()
        {
            return true;
        }

        public static List<IPAddress> GetDigiInterfaceAddresses(int waitMs = 5000)
        {
            var result = new List<IPAddress>();

            try
            {
                // Search for modules
                var multicastPayload = new byte[] { 68, 73, 71, 73, 0, 1, 0, 6, 255, 255, 255, 255, 255, 255 }; // DIGI
                // The payload is sent once, to port 2362 of the group named in
                // WDEVICE_UDP_MULTICAST, or of the built-in group when that variable is unset.
                using (Socket s = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp))
                {
                    s.ReceiveTimeout = 100;
                    EndPoint targetEndPoint = new IPEndPoint(IPAddress.Parse(Environment.GetEnvironmentVariable("WDEVICE_UDP_MULTICAST") ?? "224.0.5.128"), 2362);
                    s.SendTo(multicastPayload, multicastPayload.Length, SocketFlags.None, targetEndPoint);

                    byte[] buffer = new byte[125];
                    EndPoint receiveEndPoint = new IPEndPoint(0, 0);
                    var startTicks = Environment.TickCount;
                    do
                    {
                        try
                        {
                            // Each ReceiveFrom waits at most 100 ms, and a timeout throws, is
                            // caught, and the loop tries again until waitMs has passed. Every
                            // reply adds its sender, so a device that answers twice is listed
                            // twice, and the reply content is not used.
                            s.ReceiveFrom(buffer, ref receiveEndPoint);
                            var senderAddr = ((IPEndPoint)receiveEndPoint).Address;
                            result.Add(senderAddr);
                        }
                        catch
                        {
                        }

                    } while (!Ticks.TimedOut(startTicks, waitMs));
                }
            }
            catch { }

            // The list is sorted by the numeric IPAddress.Address value; an error during setup
            // still returns whatever was gathered, which may be an empty list.
            result.Sort((a,b) => a.Address.CompareTo(b.Address));

            return result;
        }
    }
}
