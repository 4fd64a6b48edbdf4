using Brasatra.RMS.App.Lib.DeviceDriver.RmsRf;
using wDevicePortable.Wireless.Driver;
using static wDevicePortable.Wireless.Driver.wRfDeviceControllerAsync;

namespace Brasatra.RMS.App.Lib.DeviceDriver.Interfaces
{
    public interface IRmsRfDeviceController
    {
        event EventHandler DeviceInitReceived;                                  // Call AddPairedDevice with (existing) paired device
        event EventHandler DevicePairingFailed;                                 // During pairing occurred "System conflict"
        event EventHandler<int> DeviceAdded;                                    // A device has been added (AddPairedDevice() was called first) - Argument is the serial
        event EventHandler<int> DeviceRemoved;                                  // A device has been removed (RemoveUnpairDevice() was called first) - Argument is the serial

        event EventHandler<FirmwareUpdateProgressEventArgs> DeviceRestoreFirmwareUpdateProgress;

        /// <summary>
        /// Keyed by serial, as used by RemoveUnpairDevice.
        /// </summary>
        IReadOnlyDictionary<int, RmsRfDevice> PairedDevices { get; }

        bool Running { get; }

        bool RmsRfDongleConnected();

        Task Restart();

        void SetRespondPairing(bool pairingEnabled);

        /// <summary>
        /// DeviceAdded fires after this call once the device has been added.
        /// </summary>
        void AddPairedDevice(RmsRfDevice device);

        /// <summary>
        /// DeviceRemoved fires after this call once the device has been removed.
        /// </summary>
        void RemoveUnpairDevice(int serial);

        Task StartFirmwareRestoreMode();
        Task StopFirmwareRestoreMode();

        /// <summary>
        /// Files added here are keyed by firmware ID and used while firmware restore mode is
        /// running.
        /// </summary>
        void AddFirmwareRestoreFile(int firmwareId, byte[] data);
    }
}
