using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using wDevicePortable.Driver;
using wDevicePortable.Driver.Enums;
using wDevicePortable.Driver.FirmwareUpdate;
using wDevicePortable.Driver.Identify;
using wDevicePortable.Driver.Log;
using wDevicePortable.Driver.Properties;
using wDevicePortable.Driver.Status;
using wDevicePortable.PortDriver;
using wDeviceWin.PortDrivers;
using ModbusStatus = wDevicePortable.PortDriver.RoModbusProtocoll.Status;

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

public class WiredDeviceTests
{
    /// <summary>A loopback device answering `requests` requests with answer(request, its object) (null = silence).</summary>
    private static (wBaseDeviceAsync Device, Task<List<object>> Served) Serve(Func<RoModbusProtocoll.Message, object, byte[]> answer, int requests)
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var served = Task.Run(async () =>
        {
            using var _ = listener.Server;
            using var client = await listener.AcceptTcpClientAsync();
            var stream = client.GetStream();
            var got = new List<object>();
            for (var i = 0; i < requests; i++)
            {
                var request = await RoModbusProtocoll.ReadMessageAsync(async n => { var b = new byte[n]; await stream.ReadExactlyAsync(b); return b; });
                got.Add(DevicePayload.ParseRequest(request.Payload));
                if (answer(request, got[^1]) is { } reply) await stream.WriteAsync(reply);
            }
            return got;
        });
        return (new wBaseDeviceAsync(typeof(TCPAsync), $"127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}"), served);
    }

    private static byte[] Answer(RoModbusProtocoll.Message request, byte[] payload) =>
        RoModbusProtocoll.EncodeMessage(request.TransactionId, request.Function, ModbusStatus.Ok, payload).SelectMany(f => f).ToArray();

    [Fact]
    public async Task ReadFillsTheObjectAndWriteSendsALongImageInFrames()
    {
        var (device, served) = Serve((r, o) => Answer(r, o is IdentifyData ? DevicePayload.Serialize(new IdentifyData { FirmwareId = FirmwareID.Log_L, PropertyId = 2 }) : []), 2);
        var identify = new IdentifyData();
        var image = new FirmwareUpdateData { FirmwareData = Enumerable.Range(0, 10000).Select(i => (byte)i).ToArray() };
        var progress = new List<ProgressEventArgs>();
        image.ProgressEvent += (_, e) => progress.Add(e);

        Assert.Equal(ModbusStatus.Ok, await device.ReadAsync(identify, default));
        Assert.Equal(ModbusStatus.Ok, await device.WriteAsync(image, default));

        Assert.Equal((FirmwareID.Log_L, 2), (identify.FirmwareId, identify.PropertyId));
        Assert.Equal(image.FirmwareData, ((FirmwareUpdateData)(await served)[1]).FirmwareData);
        Assert.True(progress.Count > 1 && progress[^1].Count == progress[^1].Max);
    }

    [Theory]
    [InlineData(true, ModbusStatus.CheckSumErr)]
    [InlineData(false, ModbusStatus.TimeOut)]
    public async Task BadOrMissingAnswerGivesItsStatus(bool corrupt, ModbusStatus expected)
    {
        var (device, _) = Serve((r, o) =>
        {
            if (!corrupt) return null;
            var frame = Answer(r, DevicePayload.Serialize(new IdentifyData()));
            frame[^1] ^= 0xFF;
            return frame;
        }, 1);
        device.Timeout = 300;

        Assert.Equal(expected, await device.ReadAsync(new IdentifyData(), default));
    }

    [Fact]
    public void CreateSpecificGivesTheModelsClassOrNull()
    {
        var device = new wBaseDeviceAsync(typeof(TCPAsync), "127.0.0.1");

        device.SetIdentify(new IdentifyData { FirmwareId = FirmwareID.Log_L });
        Assert.IsType<PropertiesData_LanLogger>(device.CreateSpecific<PropertiesData>());
        device.SetIdentify(new IdentifyData { FirmwareId = FirmwareID.Log_L, PropertyId = 2 });
        Assert.IsType<PropertiesData_LanLogger_V2>(device.CreateSpecific<PropertiesData>());
        device.SetIdentify(new IdentifyData { FirmwareId = FirmwareID.LOG_W_D_O234567 });
        Assert.IsType<StatusData_WifiLogger>(device.CreateSpecific<StatusData>());
        device.SetIdentify(new IdentifyData { FirmwareId = FirmwareID.RMS_HCD_S });
        Assert.Null(device.CreateSpecific<LogData>());
    }
}
