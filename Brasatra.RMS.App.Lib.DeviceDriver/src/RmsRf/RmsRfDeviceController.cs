/*
 * Owns the RF controller built on a USB RF dongle and the set of paired RF devices keyed by
 * serial. Restart stops any current controller and builds a new one on the first dongle found.
 * SyncDevices then re-registers every known serial and rebinds each wrapper to the new driver
 * objects. When the controller reports a pairing, the handler reads the device identity and swaps
 * the probe wrapper for the firmware-specific class from the factory. It then stores the device
 * and raises DeviceAdded, or unpairs it again if the identify read fails. Most public operations
 * return early while no controller is running.
 */
using System.Collections.Concurrent;
using System.Diagnostics.CodeAnalysis;
using Brasatra.RMS.App.Lib.DeviceDriver.Interfaces;
using wDevicePortable.Driver.Enums;
using wDevicePortable.Driver.RfUnpair;
using wDevicePortable.Wireless.PortDriver;
using wDevicePortable.Wireless.Driver;
using static wDevicePortable.PortDriver.RoModbusProtocoll;
using wDeviceWin.PortDrivers;

namespace Brasatra.RMS.App.Lib.DeviceDriver.RmsRf;

internal class RmsRfDeviceController : IRmsRfDeviceController, IAsyncDisposable
{
    private readonly IDeviceDriverFactory _deviceDriverFactory;
    private wRfDeviceControllerAsync? _rf;
    /// <summary>
    /// Written both from public calls and from the pairing continuation, hence the concurrent
    /// dictionary.
    /// </summary>
    private readonly ConcurrentDictionary<int, RmsRfDevice> _devices = new();

    public RmsRfDeviceController(IDeviceDriverFactory deviceDriverFactory)
    {
        _deviceDriverFactory = deviceDriverFactory;
    }

    public event EventHandler? DeviceInitReceived;
    public event EventHandler? DevicePairingFailed;
    public event EventHandler<int>? DeviceAdded;
    public event EventHandler<int>? DeviceRemoved;
    public event EventHandler<wRfDeviceControllerAsync.FirmwareUpdateProgressEventArgs>? DeviceRestoreFirmwareUpdateProgress;

    public IReadOnlyDictionary<int, RmsRfDevice> PairedDevices => _devices;

    /// <summary>
    /// Lets code after a true Running check use _rf without further null checks. Running is false
    /// whenever no controller has been created.
    /// </summary>
    [MemberNotNullWhen(true, nameof(_rf))]
    public bool Running => _rf?.Running ?? false;

    public async ValueTask DisposeAsync()
    {
        await Stop();
    }

    public bool RmsRfDongleConnected()
    {
        return !string.IsNullOrEmpty(USB_FTDI.GetFirstAmberRfDongle());
    }

    /// <summary>
    /// Order matters: Start must create the new controller before SyncDevices adds the stored
    /// serials to it and points each wrapper at its driver objects.
    /// </summary>
    public async Task Restart()
    {
        await Stop();
        await Start();
        SyncDevices();
    }

    public void SetRespondPairing(bool pairingEnabled)
    {
        if (!Running)
        {
            return;
        }

        // The offered address is chosen here and again after each pairing, so every device paired
        // in the same window gets an address of its own.
        _rf.IsResponsingInitRequests = pairingEnabled;
        _rf.ResponseInitAddress = GetNextFreeRfAddress();
        _rf.ResponseInitInterval = 2;
    }

    public void AddPairedDevice(RmsRfDevice device)
    {
        // Storing by serial replaces any earlier wrapper for the same serial. SyncDevices then
        // registers the serial with the controller if it does not know it yet.
        _devices[device.Identify.Serial] = device;
        SyncDevices();
    }

    public void RemoveUnpairDevice(int serial)
    {
        wRfDevice device;
        // The serial leaves the local map whether or not the controller knows it. The unpair
        // object is only written when the controller has a paired device for that serial. The
        // controller's own entry is removed in the callback passed to BeginWriteObject.
        _devices.TryRemove(serial, out _);

        if (_rf?.PairedDevices?.TryGetValue((uint)serial, out device) ?? false)
        {
            device.BeginWriteObject(new RfUnpairData(), (_, _) => _rf?.RemoveSerialFromPairedDevices((uint)serial));
        }
    }

    public async Task StartFirmwareRestoreMode()
    {
        if (!Running)
        {
            return;
        }

        // The progress handler is attached only after the restart into restore configuration
        // completes. StopFirmwareRestoreMode later returns to the same 254 and 123 arguments that
        // Start uses.
        await _rf.RestartWithOtherConfig(254, _rf.GetAmberModule().ServiceChannel, 1);
        _rf!.FirmwareUpdateProgress += OnRestoreFirmwareUpdateProgress;
    }

    public async Task StopFirmwareRestoreMode()
    {
        if (!Running)
        {
            return;
        }

        // Queued firmware images are cleared and the progress handler is detached before the
        // controller restarts in its normal configuration.
        _rf.ClearAllFirmwares();
        _rf!.FirmwareUpdateProgress -= OnRestoreFirmwareUpdateProgress;
        await _rf.RestartWithOtherConfig(254, _rf.GetAmberModule().ServiceChannel, 123);
    }

    public void AddFirmwareRestoreFile(int firmwareId, byte[] data)
    {
        if (!Running)
        {
            return;
        }

        // The int is narrowed to ushort before the cast to FirmwareID, so values above 65535 wrap
        // around.
        _rf.AddFirmware((FirmwareID)(ushort)firmwareId, data);
    }

    private void OnRestoreFirmwareUpdateProgress(object? sender, wRfDeviceControllerAsync.FirmwareUpdateProgressEventArgs e)
    {
        DeviceRestoreFirmwareUpdateProgress?.Invoke(this, e);
    }

    private async Task Start()
    {
        var module = GetAmberModule();

        // With no matching dongle, Start returns without creating a new controller or attaching
        // handlers.
        if (module is null)
        {
            return;
        }

        _rf = new(module, module.ServiceChannel, 254, 123);

        await _rf.Start();
        // Handlers attached here are detached in Stop, so a restart leaves no old controller
        // calling into this class.
        _rf.DevicePaired += RmsRfDeviceController_DevicePaired;
        _rf.DeviceUnPaired += RmsRfDeviceController_DeviceUnPaired;
    }

    private async Task Stop()
    {
        if (_rf is not null)
        {
            _rf.DevicePaired -= RmsRfDeviceController_DevicePaired;
            _rf.DeviceUnPaired -= RmsRfDeviceController_DeviceUnPaired;
        }

        // When _rf is null, a completed task is awaited, so DisposeAsync and Restart work before
        // any Start.
        await (_rf?.Stop() ?? Task.CompletedTask);
    }

    private void RmsRfDeviceController_DevicePaired(object? sender, uint e)
    {
        DeviceInitReceived?.Invoke(this, EventArgs.Empty);
        _rf.ResponseInitAddress = GetNextFreeRfAddress();

        var device = _rf.PairedDevices[e];
        // This generic wrapper exists to read the identity. Its firmware id then selects the
        // concrete class.
        var wrapper = new RmsRfDevice(device);
        wrapper.SetRfController(this._rf);

        // Faulted or canceled reads, and any status other than Ok, take the failure branch.
        wrapper.ReadIdentify().ContinueWith(readIdentifyResult =>
        {
            if (readIdentifyResult.IsCompletedSuccessfully && readIdentifyResult.Result == Status.Ok)
            {
                // An RF firmware id yields an RmsRfDevice, which takes over the probe's identity,
                // controller and driver. A wired model's id yields an RmsDevice, so the pattern
                // fails and the generic wrapper is kept.
                if (_deviceDriverFactory.CreateRmsDevice(
                    wrapper.PortType,
                    wrapper.PortAddress,
                    wrapper.Identify?.FirmwareId,
                    wrapper.Identify?.PropertyId ?? 1) is RmsRfDevice mappedRmsRfDevice)
                {
                    mappedRmsRfDevice.RestoreIdentify(wrapper.Identify);
                    mappedRmsRfDevice.SetRfController(_rf);
                    mappedRmsRfDevice.SetDriver(device);

                    wrapper = mappedRmsRfDevice;
                }

                // Keyed by the serial from the pairing event, so pairing the same serial again
                // replaces the earlier wrapper.
                _devices[(int)e] = wrapper;
                DeviceAdded?.Invoke(this, (int)e);
            }
            else
            {
                DevicePairingFailed?.Invoke(this, EventArgs.Empty);

                // The continuation runs whether the unpair succeeds or fails, so the serial is
                // always dropped from the controller's paired list.
                wrapper.UnpairDevice(CancellationToken.None).ContinueWith(_ =>
                {
                    _rf.RemoveSerialFromPairedDevices(e);
                });
            }
        });
    }

    private void RmsRfDeviceController_DeviceUnPaired(object? sender, uint e)
    {
        // Only forwards the event. The serial stays in _devices until RemoveUnpairDevice is
        // called.
        DeviceRemoved?.Invoke(this, (int)e);
    }

    private byte GetNextFreeRfAddress()
    {
        if (!Running)
        {
            return 0;
        }

        // Addresses 1 to 253 are the candidates, and the first one not held by a paired device is
        // returned. With 1 and 2 taken, the result is 3. If all are taken, DefaultIfEmpty yields
        // 0, as does a controller that is not running.
        var candidates = Enumerable.Range(1, 253).Select(i => (byte)i).ToList();
        var taken = _rf.PairedDevices.Values.Select(d => d.Address).ToList();

        return candidates.Except(taken).DefaultIfEmpty().First();
    }

    private void SyncDevices()
    {
        if (_rf is null)
        {
            return;
        }

        // The first pass registers each stored serial the controller lacks, so the indexer in the
        // second pass finds an entry for every key.
        foreach (var item in _devices)
        {
            if (!_rf.PairedDevices.ContainsKey((uint)item.Key))
            {
                _rf.AddSerialAsPairedDevice((uint)item.Key);
            }
        }

        foreach (var item in _devices)
        {
            // Each wrapper is rebound to the current controller and to that controller's driver
            // object for its serial.
            item.Value.SetDriver(_rf.PairedDevices[(uint)item.Key]);
            item.Value.SetRfController(_rf);
        }
    }

    private static AmbBaseAsync? GetAmberModule()
    {
        string comPortAmb8665;
        string comPortAmb9665;
        Type? wDeviceCommPort = null;

        // A port from the 8665 probe is preferred over one from the 9665 probe. If neither returns
        // a non-blank port name, null is returned and no controller can start.
        comPortAmb8665 = USB_FTDI.GetExactlyOneAmb8665Dongle();
        comPortAmb9665 = USB_FTDI.GetExactlyOneAmb9665Dongle();

        wDeviceCommPort = typeof(USB_FTDIAsync);

        if (!string.IsNullOrWhiteSpace(comPortAmb8665) && wDeviceCommPort is not null)
        {
            return new Amb8626Async(wDeviceCommPort, comPortAmb8665);
        }
        else if (!string.IsNullOrWhiteSpace(comPortAmb9665) && wDeviceCommPort is not null)
        {
            return new Amb9625Async(wDeviceCommPort, comPortAmb9665);
        }

        return null;
    }
}
