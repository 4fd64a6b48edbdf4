/*
 * Finds RMS devices reachable through a given port type and hands each one to a callback. For TCP
 * port types it probes either the single address given or, when none is given, every distinct IP
 * that answers a UDP discovery. Answers from the two bridge device types become RmsConverter
 * objects, and other answers are probed. For FTDI USB port types it probes every FTDI port name
 * and then every RS232 port. All probes run in Parallel.ForEachAsync loops, so the callback can be
 * invoked concurrently from several threads.
 */
using Microsoft.Maui.Devices;
using Brasatra.RMS.App.Lib.DeviceDriver.Interfaces;
using Brasatra.RMS.App.Lib.DeviceDriver.Rms;
using System.Net;
using wDevicePortable.Driver;
using wDevicePortable.Driver.Enums;
using DeviceType = wDevicePortable.Driver.Enums.DeviceType; // not Microsoft.Maui.Devices.DeviceType
using wDeviceWin;
using wDeviceWin.PortDrivers;

namespace Brasatra.RMS.App.Lib.DeviceDriver.Discovery
{
    internal class DeviceDiscovery : IDeviceDiscovery
    {
        private readonly IDeviceDriverFactory _deviceDriverFactory;

        /// <summary>
        /// Runs OSInit.InitWindows once, before the first instance or static member of this class
        /// is used.
        /// </summary>
        static DeviceDiscovery()
        {
            OSInit.InitWindows();
        }

        public DeviceDiscovery(IDeviceDriverFactory deviceDriverFactory)
        {
            _deviceDriverFactory = deviceDriverFactory;
        }

        /// <summary>
        /// Port types that are neither TCP nor FTDI USB complete without probing anything, and the
        /// FTDI branch ignores portAddress.
        /// </summary>
        public async Task DiscoverRmsDevice(Type portType, string portAddress = null, Action<IRmsDevice, UdpDiscoveryAnswer> onDeviceDiscovered = null)
        {
            // Non-IP hostnames get a trailing dot here before any probing, so the fallback driver
            // and the callback also see the dotted form.
            portAddress = AppendTrailingPointToHostname(portAddress);

            if (typeof(TCPAsync).IsAssignableFrom(portType))
            {
                List<(string portAddress, UdpDiscoveryAnswer answer)> portAddresses = [];

                if (string.IsNullOrWhiteSpace(portAddress))
                {
                    // https://developer.apple.com/library/content/documentation/Network/Conceptual/NetworkingTopics/Articles/UsingTCPSockets.html
                    // "You can use TCP in iOS to communicate with home-based accessories in the local network"

                    bool bindClient = DeviceInfo.Current.Platform != DevicePlatform.iOS && DeviceInfo.Current.Platform != DevicePlatform.Android;
                    // UdpDiscovery.Discover returns a list synchronously, so Task.Run keeps the
                    // broadcast wait off the caller's thread; bindClient is false on iOS and
                    // Android.
                    List<UdpDiscoveryAnswer> allAnswers = await Task.Run(() => UdpDiscovery.Discover(bindClient));

                    // Keeps only the first answer per IP string, so a device that answers twice is
                    // probed once.
                    List<UdpDiscoveryAnswer> answers = [.. allAnswers.DistinctBy(dr => $"{dr.IP}")];

                    portAddresses.AddRange(answers.Select(dr => ($"{dr.IP}", dr)));
                }
                else
                {
                    // No UDP answer exists for an explicit address, so the bridge check and the
                    // identify fallback below both skip it.
                    portAddresses.Add((portAddress, null));
                }

                await Parallel.ForEachAsync(portAddresses, async (address, _) =>
                {
                    // With a null answer the DeviceID is null, which matches neither entry, so
                    // explicit addresses never take this path.
                    if (Array.IndexOf(new[] { (DeviceType?)DeviceType.TagoRmsBridgeRf, (DeviceType?)DeviceType.TagoRmsBridge }, address.answer?.DeviceID) != -1)
                    {
                        // Built from the answer's own serial and IP rather than from the
                        // portAddress string.
                        RmsConverter converter = new(address.answer.Serial, address.answer.IP.ToString());
                        await converter.CheckStatus();

                        onDeviceDiscovered?.Invoke(converter, address.answer);
                        return;
                    }

                    IRmsDevice device = await DiscoverySingleRmsDevice(portType, address.portAddress);
                    // If probing failed but UDP answered, the device is still reported, with its
                    // identify restored from the answer's serial and device ID and an empty inner
                    // Identify.
                    if (device == null && address.answer != null)
                    {
                        device = _deviceDriverFactory.CreateRmsDevice(portType, address.portAddress);
                        device.RestoreIdentify(new()
                        {
                            Serial = (int)address.answer.Serial,
                            DeviceType = (int)address.answer.DeviceID,
                            Identify = new()
                        });
                    }

                    if (device != null)
                    {
                        onDeviceDiscovered?.Invoke(device, address.answer);
                    }
                });



            }
            else if (typeof(USB_FTDIAsync).IsAssignableFrom(portType))
            {
                await Parallel.ForEachAsync(USB_FTDI.GetPortNames(), async (address, _) =>
                {
                    IRmsDevice device = await DiscoverySingleRmsDevice(portType, address);
                    if (device != null)
                    {
                        onDeviceDiscovered?.Invoke(device, null);
                    }
                });

                await Parallel.ForEachAsync(RS232.GetRS232Ports(), async (address, _) =>
                {
                    // RS232 ports always use RS232Async_AutoClose, whatever portType was passed.
                    IRmsDevice device = await DiscoverySingleRmsDevice(typeof(RS232Async_AutoClose), address);
                    if (device != null)
                    {
                        onDeviceDiscovered?.Invoke(device, null);
                    }
                });
            }
        }

        /// <summary>
        /// Returns null if either identify read is not Ok; after the first read, the driver is
        /// recreated with the reported firmware id and property id (property id 1 when missing),
        /// and only the second read decides success.
        /// </summary>
        public async Task<IRmsDevice> DiscoverySingleRmsDevice(Type portType, string portAddress)
        {
            IRmsDevice device = _deviceDriverFactory.CreateRmsDevice(portType, portAddress);
            if (await device.ReadIdentify() == wDevicePortable.PortDriver.RoModbusProtocoll.Status.Ok)
            {
                device = _deviceDriverFactory.CreateRmsDevice(portType, portAddress, device.Identify?.FirmwareId, device.Identify?.Identify.PropertyId ?? 1);
                if (await device.ReadIdentify() == wDevicePortable.PortDriver.RoModbusProtocoll.Status.Ok)
                {
                    return device;
                }
            }

            return null;
        }

        private static string AppendTrailingPointToHostname(string portAddress)
        {
            // Hostname can contain underscore and other unsupported character...
            if (!string.IsNullOrWhiteSpace(portAddress) && !IPAddress.TryParse(portAddress, out _))
            {
                // TrimEnd first, so "host", "host." and "host.." all become "host."; IP literals
                // and blank input pass through unchanged.
                portAddress = portAddress.TrimEnd('.') + '.';
            }

            return portAddress;
        }
    }
}
