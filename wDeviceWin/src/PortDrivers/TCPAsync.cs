/*
 * Implements an asynchronous TCP port driver over a single Socket, plus a helper that picks a
 * local IPv4 address for multicast. The constructor splits "host:port". OpenAsync then creates and
 * connects the socket, and WriteAsync, ReadAsync and ReadAvailableAsync work on that shared
 * _socket until CloseAsync shuts it down and nulls it. Reads poll Socket.Available every 10 ms
 * instead of blocking, and they return an empty array on timeout, cancellation or a dropped
 * connection. Without a successful OpenAsync the I/O methods return -1 or an empty array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using wDevicePortable.PortDriver;

namespace wDeviceWin.PortDrivers;

public class TCPAsync : PortBaseAsync
{
    /// <summary>
    /// Holds the host part only, because the constructor strips any ":port" suffix.
    /// </summary>
    private string _address;
    private int _tcpPort;

    /// <summary>
    /// Protected so derived drivers can poll the raw socket. It is null before the first open,
    /// after a failed open and after CloseAsync.
    /// </summary>
    protected Socket? _socket;

    public override string Address => _address;
    public int TcpPort => _tcpPort;

    /// <summary>
    /// Socket.Connected reflects the state after the last send or receive, so a peer that has gone
    /// away can still show as open until the next I/O.
    /// </summary>
    public override bool IsOpen
    {
        get
        {
            if (_socket == null) return false;
            return _socket.Connected;
        }
    }

    public TCPAsync(int hnd, string address) : base(hnd)
    {
        _address = address;
        _tcpPort = 502;

        if (_address.Contains(':'))
        {
            var arr = _address.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
            _address = arr[0];
            _tcpPort = int.Parse(arr[1]);
        }
    }

    public override async Task<Port.OpenResult> OpenAsync(int maxWait, CancellationToken cancellationToken)
    {
        var result = Port.OpenResult.OK;

        // The connect is bounded both by the caller's token and by maxWait plus 2500 ms; for
        // example, maxWait 1000 gives up after 3.5 s.
        using var connectCts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
        connectCts.CancelAfter(maxWait + 2500);

        try
        {
            _socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            await _socket.ConnectAsync(Address, TcpPort, connectCts.Token);
        }
        catch { /* ignore since this may be operated with timeout */ }

        // Connect failures and timeouts are swallowed above, so the outcome depends only on
        // whether the socket reports itself connected.
        if (_socket.Connected)
        {
            result = Port.OpenResult.OK;
        }
        else
        {
            // A failed connect releases the socket and leaves _socket null, which IsOpen and the
            // I/O methods treat as closed.
            _socket.Close();
            _socket.Dispose();
            _socket = null;
            result = Port.OpenResult.Error;
        }

        return result;
    }

    public override async Task CloseAsync(CancellationToken cancellationToken, bool forceClose = false)
    {
        if (_socket == null) return;

        // A graceful shutdown is tried only on a connected socket. Any error, including
        // cancellation of the disconnect, is ignored so that the close below still runs.
        try
        {
            if (_socket.Connected)
            {
                _socket.Shutdown(SocketShutdown.Both);
                await _socket.DisconnectAsync(reuseSocket: false, cancellationToken);
            }
        }
        catch { /* ignore, since the socket might already be closed */ }

        try
        {
            _socket.Close();
            _socket = null;
        }
        catch { /* ignore, since the socket might already be closed */ }

        // Leaves _socket null even when Close threw, so the port reads as closed afterwards.
        _socket = null;
    }

    /// <summary>
    /// Returns -1 without a connected socket; otherwise it returns the byte count reported by
    /// SendAsync.
    /// </summary>
    public override async Task<int> WriteAsync(byte[] data, CancellationToken cancellationToken)
    {
        if (_socket == null || _socket.Connected is false) return -1;

        // clear input buffer
        while (_socket.Available > 0)
        {
            // Bytes still queued from an earlier exchange are read and dropped, so the next read
            // sees only the reply to this request.
            var buf = new byte[_socket.Available];
            await _socket.ReceiveAsync(buf, cancellationToken);
        }

        return await _socket.SendAsync(data, cancellationToken);
    }

    /// <summary>
    /// Waits until at least length bytes are buffered and then reads them. It returns an empty
    /// array if the socket is closed, the timeout passes or the token is cancelled, and any partial
    /// data stays queued.
    /// </summary>
    public override async Task<byte[]> ReadAsync(int length, int timeout, CancellationToken cancellationToken)
    {
        if (_socket == null) return [];
        if (_socket.Connected is false) return [];

        try
        {
            var startTicks = Environment.TickCount;
            // Polls every 10 ms until Ticks.TimedOut(startTicks, timeout) returns true or
            // cancellation is requested. A cancellation during Task.Delay throws and is caught,
            // which ends the wait.
            while (_socket.Available < length && Ticks.TimedOut(startTicks, timeout) is false && cancellationToken.IsCancellationRequested is false)
            {
                await Task.Delay(10, cancellationToken);
            }
        }
        catch { /* ignore */ }

        if (_socket.Available >= length)
        {
            try
            {
                // The receive is also bounded by timeout in milliseconds, and a receive error
                // falls through to the empty result.
                _socket.ReceiveTimeout = timeout;
                var data = new byte[length];
                await _socket.ReceiveAsync(data, cancellationToken);
                return data;
            }
            catch { /* ignore */ }
        }

        return [];
    }

    public override async Task<byte[]> ReadAvailableAsync(int timeout, CancellationToken cancellationToken)
    {
        if (_socket == null) return [];
        if (_socket.Connected is false) return [];

        // Unlike ReadAsync, this waits for only one byte and then takes everything buffered at
        // that moment; for example, 7 queued bytes yield a 7-byte array.
        int length = 1;
        try
        {
            var startTicks = Environment.TickCount;
            while (_socket.Available < length && Ticks.TimedOut(startTicks, timeout) is false && cancellationToken.IsCancellationRequested is false)
            {
                await Task.Delay(10, cancellationToken);
            }
        }
        catch { /* ignore */ }

        if (_socket.Available >= length)
        {
            try
            {
                _socket.ReceiveTimeout = timeout;
                var data = new byte[_socket.Available];
                await _socket.ReceiveAsync(data, cancellationToken);
                return data;
            }
            catch { /* ignore */ }
        }

        return [];
    }

    /// <summary>
    /// Any configuration string is accepted and ignored.
    /// </summary>
    public override void SetConfig(string config) { }
    public override bool IsModubsTCP() => true;

    public static IPAddress? GetBestLocalMulticastAddressForTarget(string address)
    {
        // This method identifies the locally bound IP address that best matches the
        // subnet of the provided target address.
        //
        // The returned IP address can be used to bind outbound multicast traffic
        // to a specific, non-virtual local network interface (ethernet or wifi).
        //
        // It allows precise control of which physical adapter is used to send
        // multicast traffic, which is important when multiple NICs are present,
        // including virtual interfaces like WSL or Hyper-V.

        if (string.IsNullOrWhiteSpace(address)) return null;

        // Strings that are not IP addresses, such as host names, return null, and so do loopback
        // targets.
        if (IPAddress.TryParse(address, out var targetIp) is false) return null;
        if (IPAddress.IsLoopback(targetIp)) return null;

        // Collects every matching interface and address, but only the first match found is
        // returned.
        var bestMatches = new List<(NetworkInterface bestInterface, IPAddress localAddress)>();

        foreach (var nic in NetworkInterface.GetAllNetworkInterfaces())
        {
            if (nic.OperationalStatus != OperationalStatus.Up) continue;

            // Only use physical networks, no virtual, hotspot or ras
            switch (nic.NetworkInterfaceType)
            {
                case NetworkInterfaceType.Ethernet:
                case NetworkInterfaceType.Wireless80211:
                // Unknown is admitted along with Ethernet and Wi-Fi, and every other type falls
                // through the switch. A continue inside the case moves on to the next interface.
                case NetworkInterfaceType.Unknown:
                    {
                        if (nic.Supports(NetworkInterfaceComponent.IPv4) is false || nic.SupportsMulticast is false) continue;

                        foreach (var ip in nic.GetIPProperties().UnicastAddresses)
                        {
                            if (ip.Address.AddressFamily is not AddressFamily.InterNetwork) continue;

                            var localIp = ip.Address;
                            var mask = ip.IPv4Mask;

                            var localIpBytes = localIp.GetAddressBytes();
                            var maskBytes = mask.GetAddressBytes();

                            var localUint = BitConverter.ToUInt32(localIpBytes);
                            var maskUint = BitConverter.ToUInt32(maskBytes);
                            var subnetUint = localUint & maskUint;
                            var subnetBytes = BitConverter.GetBytes(subnetUint);
                            var subnetIp = new IPAddress(subnetBytes);

                            var subnet = new IPNetwork(subnetIp, ip.PrefixLength);

                            // if the target ip is in our subnet
                            if (subnet.Contains(targetIp))
                            {
                                bestMatches.Add((nic, localIp));
                            }
                        }
                    }
                    break;
            }
        }

        // With no match, FirstOrDefault yields a default tuple whose localAddress is null.
        return bestMatches.FirstOrDefault().localAddress;
    }
}
