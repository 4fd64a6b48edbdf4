using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using wDevicePortable.Driver;
using DeviceType = wDevicePortable.Driver.Enums.DeviceType;
using wDevicePortable.PortDriver;
using ModelIP = wDevicePortable.Model.IPAddress;

namespace DeviceDriver.Tests;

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
        using var device = new UdpClient(new IPEndPoint(IPAddress.Loopback, 502));
        wDeviceWin.OSInit.InitWindows();

        var discovery = Task.Run(() => UdpDiscovery.Discover(true));
        var request = await device.ReceiveAsync();
        var pos = 0;
        var message = await RoModbusProtocoll.ReadMessageAsync(n => Task.FromResult(request.Buffer[pos..(pos += n)]));
        Assert.Equal((byte)ModbusFunc.DISCOVER, message.Function);
        await device.SendAsync(RoModbusProtocoll.EncodeMessage(message.TransactionId, message.Function, RoModbusProtocoll.Status.Ok, sent.SerializeWriteParameter())[0], request.RemoteEndPoint);

        var got = Assert.Single(await discovery);
        Assert.Equal(
            ("127.0.0.1", "255.0.0.0", "127.0.0.2", "127.0.0.3", "127.0.0.4", true, 4711u, DeviceType.RMS_L, "127.0.0.1"),
            (got.IP.ToString(), got.SubnetMask.ToString(), got.Gateway.ToString(), got.PrimaryDNS.ToString(), got.SecondaryDNS.ToString(), got.DHCP, got.Serial, got.DeviceID, got.LocalInterfaceAddres.ToString()));
    }
}
