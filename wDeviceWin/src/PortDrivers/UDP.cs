/*
 * Implements a connectionless UDP port that exchanges datagrams with one fixed endpoint parsed
 * from "address:port", with port 502 as the default. Open only creates the UdpClient, so IsOpen
 * means the client exists, not that a peer answers. Write drains queued datagrams before sending,
 * and Read polls until enough bytes are queued and then takes one datagram.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using wDevicePortable.PortDriver;

namespace wDeviceWin.PortDrivers;

public class UDP : PortBase
{
    private string _Address;
    private int _UdpPort;
    private IPEndPoint? _EndPoint;
    private UdpClient? _Udp;

    public override string Address => _Address;
    public int UdpPort => _UdpPort;

    public override bool IsOpen
    {
        get
        {
            if (_Udp == null) return false;
            return true;
        }
    }

    public UDP(int hnd, string address) : base(hnd)
    {
        _Address = address;
        _UdpPort = 502;

        if (_Address.Contains(":"))
        {
            var arr = _Address.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
            _Address = arr[0];
            _UdpPort = int.Parse(arr[1]);
        }
    }

    public override Port.OpenResult Open(int maxWait)
    {
        try
        {
            _Udp = new UdpClient();
            // IPAddress.Parse accepts only literal addresses, so a host name fails here and Open
            // returns Error after Close.
            _EndPoint = new IPEndPoint(IPAddress.Parse(_Address), _UdpPort);
            // Sending to the limited broadcast address needs EnableBroadcast.
            if (_Address.Equals("255.255.255.255")) _Udp.EnableBroadcast = true;

            var firstOctet = _EndPoint.Address.GetAddressBytes()[0];
            if (firstOctet is >= 224 and <= 239) _Udp.JoinMulticastGroup(_EndPoint.Address);

            return Port.OpenResult.OK;
        }
        catch
        {
            Close();
            return Port.OpenResult.Error;
        }
    }

    public override void Close()
    {
        if (_Udp == null) return;

        try
        {
            _Udp.Close();
            _Udp = null;
        }
        catch { }

        _Udp = null;
    }

    public override void Close(bool forcedClose)
    { 
        if (forcedClose) Close(); 
    }

    public override int Write(byte[] data)
    {
        if (_Udp == null) return -1;

        // clear input buffer
        while (_Udp.Available > 0)
        {
            var buf = new byte[_Udp.Available];
            // Receives into a local endpoint, so the sender of a stray datagram does not replace
            // the configured target.
            IPEndPoint? sender = null;
            _Udp.Receive(ref sender);
        }

        return _Udp.Send(data, data.Length, _EndPoint);
    }

    public override int Read(int length, ref byte[] data, int timeout)
    {
        if (_Udp == null) return -1;

        var startTicks = Environment.TickCount;
        // Sleeps in 1 ms steps, blocking the calling thread, until Available reaches length or
        // Ticks.TimedOut returns true. A timeout returns -1.
        while (_Udp.Available < length && Ticks.TimedOut(startTicks, timeout) is false)
            Thread.Sleep(1);

        if (_Udp.Available >= length)
        {
            IPEndPoint? sender = null;
            // Receive returns one whole datagram, so data is replaced by an array whose length can
            // differ from the requested length.
            data = _Udp.Receive(ref sender);
            return data.Length;
        }

        return -1;
    }

    public override byte[] ReadAvailable(int timeout)
    {
        throw new NotSupportedException();
    }

    public override void SetConfig(string config) { }
    public override bool IsModubsTCP() => true;
}
