/*
 * Models an RMS converter reached by IP address. The constructor fixes its identity from the given
 * serial, and CheckStatus probes the device over HTTP and sets Status from the result. The nested
 * WebInterface only supplies the port type the base constructor needs, and every member of it
 * throws NotSupportedException.
 */
using wDevicePortable;
using wDevicePortable.Driver.Enums;
using wDevicePortable.Driver.Identify;
using wDevicePortable.PortDriver;

namespace Brasatra.RMS.App.Lib.DeviceDriver.Rms;


public class RmsConverter : RmsDevice
{
    public const string DeviceName = "RMS-CONVERTER";

    /// <summary>
    /// The serial is cast to int unchecked, so values above int.MaxValue wrap; for example,
    /// 4294967295 becomes -1. The identify fields are fixed constants, not read from the device.
    /// </summary>
    public RmsConverter(uint serial, string ipAddress) : base(typeof(WebInterface), ipAddress)
    {
        RestoreIdentify(new RmsDeviceIdentify
        {
            Serial = (int)serial,
            Identify = new IdentifyData
            {
                IdentifyFormat = 1,
                FirmwareId = FirmwareID.EVOLUTION_BSX_CONNECTOR,
                PropertyId = 1,
                FactoryId = 1,
                StatusId = 1
            }
        });

    }


    public async Task CheckStatus()
    {
        using var httpClient = new HttpClient();
        try
        {
            // Asks for the serial over plain HTTP on port 80 at the stored address.
            var response = await httpClient.GetAsync($"http://{PortAddress}:80/cmd/getsn");
            response.EnsureSuccessStatusCode();
            var responseBody = await response.Content.ReadAsStringAsync();
            // The parsed value is discarded, so this line only checks that the body is an integer;
            // a non-numeric reply throws and falls into the catch.
            int.Parse(responseBody);

            // A new empty status marks the converter as reachable.
            Status = new RmsDeviceStatus();
        }
        catch
        {
            // Any failure, whether a network error, a non-success status code or a parse error,
            // clears Status.
            Status = null;
        }
    }


    protected override void InitProperties()
    {
        // Nothing to do, devices add their own properties if needed.
        Properties.Clear();
    }


    private class WebInterface : PortBaseAsync
    {
        public WebInterface(int hnd) : base(hnd)
        { }
        public override string Address => throw new NotSupportedException();
        public override bool IsOpen => throw new NotSupportedException();
        public override Task CloseAsync(CancellationToken cancellationToken, bool forceClose = false)
        {
            throw new NotSupportedException();
        }
        public override Task<wDevicePortable.PortDriver.Port.OpenResult> OpenAsync(int maxWait, CancellationToken cancellationToken)
        {
            throw new NotSupportedException();
        }
        public override Task<byte[]> ReadAsync(int length, int timeout, CancellationToken cancellationToken)
        {
            throw new NotSupportedException();
        }
        public override Task<byte[]> ReadAvailableAsync(int timeout, CancellationToken cancellationToken)
        {
            throw new NotSupportedException();
        }
        public override void SetConfig(string config)
        {
            throw new NotSupportedException();
        }
        public override Task<int> WriteAsync(byte[] data, CancellationToken cancellationToken)
        {
            throw new NotSupportedException();
        }
    }
}
