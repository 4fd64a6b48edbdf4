using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using wDevicePortable.Driver;
using wDevicePortable.PlattformImplementations;
using DeviceType = wDevicePortable.Driver.Enums.DeviceType;
using wDevicePortable.PortDriver;
using ModelIP = wDevicePortable.Model.IPAddress;

namespace DeviceDriver.Tests;

/// <summary>
/// The module initializer runs when the assembly loads, before any test, so every discovery sees
/// these settings.
/// </summary>
internal static class LoopbackOnly
{
    /// <summary>Everything in this test assembly discovers on 127.0.0.1 only.</summary>
    [ModuleInitializer]
    internal static void Init()
    {
        Environment.SetEnvironmentVariable("WDEVICE_UDP_BROADCAST", "127.0.0.1");
        Environment.SetEnvironmentVariable("WDEVICE_UDP_MULTICAST", "127.0.0.1");
    }
}

public class UdpDiscoveryTests
{
    [Fact]
    public async Task AnswerSurvivesWinUdpDiscoveryOnLoopback()
    {
        var sent = new UdpDiscoveryAnswer
        {
            IP = ModelIP.Parse("127.0.0.1"), SubnetMask = ModelIP.Parse("255.0.0.0"), Gateway = ModelIP.Parse("127.0.0.2"),
            PrimaryDNS = ModelIP.Parse("127.0.0.3"), SecondaryDNS = ModelIP.Parse("127.0.0.4"), DHCP = true, Serial = 4711, DeviceID = DeviceType.RMS_L,
        };
        // The fake device is bound before discovery starts, so the request cannot arrive before
        // anyone listens.
        using var device = new UdpClient(new IPEndPoint(IPAddress.Loopback, 502));
        wDeviceWin.OSInit.InitWindows();

        // Discovery runs on the pool because the test must answer it while it waits.
        var discovery = Task.Run(() => UdpDiscovery.Discover(true));
        var request = await device.ReceiveAsync();
        var pos = 0;
        // The reader asks for n bytes at a time, and the lambda hands out consecutive slices of
        // the datagram. A request for 4 bytes and then 2 returns bytes 0–3, then 4–5.
        var message = await RoModbusProtocoll.ReadMessageAsync(n => Task.FromResult(request.Buffer[pos..(pos += n)]));
        Assert.Equal((byte)ModbusFunc.DISCOVER, message.Function);
        // The reply reuses the request's transaction id and function, carries the status Ok, and
        // goes back to the sender's endpoint. Only the first encoded frame is sent.
        await device.SendAsync(RoModbusProtocoll.EncodeMessage(message.TransactionId, message.Function, RoModbusProtocoll.Status.Ok, sent.SerializeWriteParameter())[0], request.RemoteEndPoint);

        // Exactly one answer is expected, the one sent above.
        var got = Assert.Single(await discovery);
        // The last value is the local interface the answer came in on.
        Assert.Equal(
            ("127.0.0.1", "255.0.0.0", "127.0.0.2", "127.0.0.3", "127.0.0.4", true, 4711u, DeviceType.RMS_L, "127.0.0.1"),
            (got.IP.ToString(), got.SubnetMask.ToString(), got.Gateway.ToString(), got.PrimaryDNS.ToString(), got.SecondaryDNS.ToString(), got.DHCP, got.Serial, got.DeviceID, got.LocalInterfaceAddres.ToString()));
    }

    [Fact]
    public void UdpPortKeepsItsTargetWhenAnotherSenderWasHeard()
    {
        // Port 0 lets the system pick free ports for both sockets.
        using var device = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
        using var stray = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
        // A 2-second receive timeout makes a misdirected write fail the test instead of blocking
        // it.
        device.Client.ReceiveTimeout = 2000;
        var port = new wDeviceWin.PortDrivers.UDP(1, $"127.0.0.1:{((IPEndPoint)device.Client.LocalEndPoint!).Port}");
        Assert.Equal(Port.OpenResult.OK, port.Open(1000));
        try
        {
            IPEndPoint? driver = null;
            // The first write also fills in the driver's endpoint, so the stray socket can send to
            // it.
            port.Write([1]);
            Assert.Equal([1], device.Receive(ref driver));

            // Write drops the queued stray datagram, Read takes the next one; the device must get both writes.
            stray.Send([9], 1, driver);
            // Gives the stray datagram time to be queued before the next write.
            Thread.Sleep(100);
            port.Write([2]);
            Assert.Equal([2], device.Receive(ref driver));

            stray.Send([8], 1, driver);
            var data = Array.Empty<byte>();
            // Read returns the byte count; here the one byte comes from the stray sender.
            Assert.Equal(1, port.Read(1, ref data, 2000));
            Assert.Equal([8], data);
            // Even after reading a stray datagram, writes must still reach the device.
            port.Write([3]);
            Assert.Equal([3], device.Receive(ref driver));
        }
        finally { port.Close(); }
    }

    public class CloneBase { public int Number { get; set; } }
    public class CloneDerived : CloneBase { public string? Text { get; set; } }

    [Fact]
    public void XmlCloneCopiesASubclassPassedAsItsBase()
    {
        // The Windows platform setup runs before OSImpl is used, as in the discovery test.
        wDeviceWin.OSInit.InitWindows();
        CloneBase source = new CloneDerived { Number = 7, Text = "seven" };

        // The source is typed as the base class, yet the copy must be a new CloneDerived carrying
        // both values.
        var copy = Assert.IsType<CloneDerived>(OSImpl.XMLSerialization.XMLCloneObject(source));
        Assert.NotSame(source, copy);
        Assert.Equal((7, "seven"), (copy.Number, copy.Text));
    }
}
