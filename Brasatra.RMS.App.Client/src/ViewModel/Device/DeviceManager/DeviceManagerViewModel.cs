/*
 * Manages one selected device: when the selection in DevicesViewModel changes, it rebuilds
 * DeviceView around the single selected device, loads its device info, and polls measurements and
 * status every five seconds through a PeriodicTask. Reset, switch and firmware update actions
 * return a tuple in which a null Success means the user backed out, false means a failure with a
 * localized message, and true means success. Firmware comes either from the file cache, named
 * after the download URL's file name, or from a file the user picks, wrapped in a temporary
 * FirmwareUpdateInfoLocal. Updates to values, progress and state reach the UI by raising
 * PropertyChanged for DeviceView.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MudBlazor;
using Brasatra.RMS.App.Client.Dialog;
using static Brasatra.RMS.App.Client.Dialog.TextDialogWithHideOption;
using Brasatra.RMS.App.Client.Extensions;
using Brasatra.RMS.App.Client.Interfaces.Tools.Dialog;
using Brasatra.RMS.App.Client.Interfaces.Tools.FileCache;
using Brasatra.RMS.App.Client.Tools.Firmware;
using Brasatra.RMS.App.Client.Tools.UnitConverter;
using Brasatra.RMS.App.Client.ViewModel.Base;
using Brasatra.RMS.App.Client.ViewModel.Device.Connection;
using Brasatra.RMS.App.Lib.DevicePlatformService.Interfaces;
using Brasatra.RMS.App.Lib.Resources;
using Brasatra.RMS.Utilities.File;
using Brasatra.RMS.Utilities.TPL;
using wDevicePortable.Driver.Measurement;
using static wDevicePortable.PortDriver.RoModbusProtocoll;

namespace Brasatra.RMS.App.Client.ViewModel.Device.DeviceManager
{
    public class DeviceManagerViewModel : BaseViewModelConnected, IAsyncDisposable
    {
        private readonly DevicesViewModel _devicesViewModel;
        private readonly UnitConverter _unitConverter;
        private readonly Microsoft.Extensions.Localization.IStringLocalizer<Lib.Resources.App> _appLocalizer;
        private readonly DeviceInfoFile _deviceInfoFile;
        private readonly IDialogService _dialogService;
        private readonly IDialogHelper _dialogHelper;
        private readonly IFileCache _fileCache;
        private readonly IDevicePlatformService _devicePlatformService;

        /// <summary>
        /// Runs ReadMeasurement every five seconds for the device in DeviceView; Init stops and
        /// restarts it on a selection change, and DisposeAsync disposes it.
        /// </summary>
        private readonly PeriodicTask _readMeasurementPeriodicTask;

        /// <summary>
        /// Holds at most one entry, the single selected device, and ReadMeasurement only reads the
        /// first entry.
        /// </summary>
        public IList<DeviceViewModel> DeviceView { get; } = [];

        public DeviceManagerViewModel(DevicesViewModel devicesViewModel, UnitConverter unitConverter, Microsoft.Extensions.Localization.IStringLocalizer<Lib.Resources.App> appLocalizer, DeviceInfoFile deviceInfoFile, IDialogService dialogService, IFileCache fileCache, IDialogHelper dialogHelper, IDevicePlatformService devicePlatformService, ConnectionIndicatorViewModel connectionController) : base(connectionController)
        {
            _devicesViewModel = devicesViewModel;
            _unitConverter = unitConverter;
            _appLocalizer = appLocalizer;
            _deviceInfoFile = deviceInfoFile;
            _dialogService = dialogService;
            _fileCache = fileCache;
            _dialogHelper = dialogHelper;
            _devicePlatformService = devicePlatformService;
            // Lets a change of SelectedDevices re-run Init; DisposeAsync removes the handler so
            // the longer-lived DevicesViewModel stops calling into this instance.
            _devicesViewModel.PropertyChanged += ViewModelOnPropertyChanged;
            _readMeasurementPeriodicTask = new PeriodicTask(TimeSpan.FromSeconds(5), ReadMeasurement);
        }

        public async ValueTask DisposeAsync()
        {
            Dispose();
            _devicesViewModel.PropertyChanged -= ViewModelOnPropertyChanged;

            await _readMeasurementPeriodicTask.DisposeAsync();
        }

        public void Init()
        {
            // If the serials shown already equal the selected serials, nothing is rebuilt and
            // polling goes on undisturbed; for example {A} against {A} returns here, and so do two
            // empty sets.
            if (DeviceView.Select(dv => dv.Serial).ToHashSet().SetEquals(_devicesViewModel.SelectedDevices.Select(d => d.Serial)))
                return;

            DeviceView.Clear();
            // Polling stops before the new device is known, so no read runs against the device
            // that was shown before.
            _readMeasurementPeriodicTask.Stop();

            var selectedDevice = _devicesViewModel.SingleSelectedDevice;
            // Without a single selected device the view stays empty and polling stays stopped.
            if (selectedDevice == null)
                return;

            InitDeviceInfo(selectedDevice);
            DeviceView.Add(selectedDevice);
            OnPropertyChanged(nameof(DeviceView));

            _readMeasurementPeriodicTask.Start(true);
        }

        /// <summary>
        /// Asks for confirmation first and returns (null, empty string) if the user does not
        /// confirm; the device serial is checked only after that, right before the reset is sent.
        /// </summary>
        public async Task<(bool? Success, string? Message)> ResetDevice(DeviceViewModel device)
        {
            var message = _appLocalizer["Common.ResetPrompt"];
            if (device.UseSoftApSettings is not null)
                message = _appLocalizer["Common.ResetPromptSoftAp"];

            var textDialogOption = new TextDialogWithHideOptions
            {
                ButtonYesText = _appLocalizer["Common.Ok"],
                ButtonCancelText = _appLocalizer["Common.Cancel"],
                Text = message,
                Title = _appLocalizer["Common.Reset"],
                ShowDoNotDisplayAnymore = false
            };

            var result = await _dialogHelper.ShowTextDialogWithHideOption(textDialogOption);
            if (!result.ButtonYesClicked)
                return (null, string.Empty);

            if (!await device.CheckDeviceSerial())
                return (false, _appLocalizer["Common.WrongDevice"]);

            var status = await device.ResetDevice();
            if (status == Status.Ok || status == Status.Timeout)
            {
                // A reset device stays down for a long time, so a timeout counts as success here,
                // though it would otherwise mean an error.
                return (true, _appLocalizer["Common.ResetSuccess"]);
            }

            // Any status other than Ok or Timeout gives a failure whose message comes from
            // GetErrorStatusText, with the ResetFailed text passed in.
            return (false, _appLocalizer.GetErrorStatusText(status, _appLocalizer["Common.ResetFailed"]));
        }

        public async Task<(bool? Success, string? Message)> SwitchValue(DeviceViewModel device, byte index)
        {
            if (!await device.CheckDeviceSerial())
                return (false, _appLocalizer["Common.WrongDevice"]);

            var status = await device.SwitchValue(index);
            if (status == Status.Ok)
            {
                // Reads right away so the switched value appears without waiting up to five
                // seconds for the next poll; CancellationToken.None keeps this read apart from the
                // periodic task's token.
                await ReadMeasurement(CancellationToken.None);
                return (true, _appLocalizer["Common.SwitchValueSuccess"]);
            }

            return (false, _appLocalizer.GetErrorStatusText(status, _appLocalizer["Common.SwitchValueFailed"]));
        }

        /// <summary>
        /// Returns true only for a remote update whose version, with "V" removed, is higher than
        /// the device's version and whose file is already in the cache; a local update, a missing
        /// string or a string that does not parse gives false.
        /// </summary>
        public bool HasNewFirmwareAvailable(DeviceViewModel device)
        {
            if (device?.FirmwareUpdateInfo is null or FirmwareUpdateInfoLocal)
                return false;

            // Parsing uses the invariant culture, so "V2.1" becomes 2.1 whatever the UI locale is;
            // against a current "V2.0" the check below goes on to the cache lookup.
            float? availableFirmwareVersion = float.TryParse(device.FirmwareUpdateInfo.DisplayVersion.Replace("V", string.Empty), CultureInfo.InvariantCulture, out var availableVersion) ? availableVersion : null;
            float? currentFirmwareVersion = float.TryParse(device.FirmwareVersionString?.Replace("V", string.Empty), CultureInfo.InvariantCulture, out var currentVersion) ? currentVersion : null;
            if (!availableFirmwareVersion.HasValue || !currentFirmwareVersion.HasValue)
                return false;

            if (availableFirmwareVersion <= currentFirmwareVersion)
                return false;

            // An update is only offered once its file is in the cache under the name
            // GetFirmwareFileCacheName builds.
            var fileName = GetFirmwareFileCacheName(device.FirmwareUpdateInfo.FileUrl);
            return _fileCache.FileExists(fileName);
        }

        /// <summary>
        /// Returns (null, null) when there is no update info or the user does not press OK; on OK
        /// the update runs before the dialog is closed, so the dialog stays up until it ends.
        /// </summary>
        public async Task<(bool? Success, string? Message)> ShowFirmwareUpdateDialog(DeviceViewModel device)
        {
            if (device.FirmwareUpdateInfo == null)
                return (null, null);

            var parameters = new DialogParameters<UpdateFirmwareDialog>
            {
                {d => d.FirmwareUpdateInfo, device.FirmwareUpdateInfo}
            };

            var options = new DialogOptions { BackgroundClass = "blur-background-dialog", BackdropClick = false };
            var dialogReference = await _dialogService.ShowAsync<UpdateFirmwareDialog>(string.Empty, parameters, options);

            var dialog = dialogReference.Dialog as UpdateFirmwareDialog;
            // Turns the dialog's OK and Cancel callbacks into a task that can be awaited.
            var dialogOkOrCancel = new TaskCompletionSource<bool>();
            dialog!.OnOkClick = () => dialogOkOrCancel.SetResult(true);
            dialog.OnCancelClick = () => dialogOkOrCancel.SetResult(false);

            // Also waits on the dialog's own Result, so closing the dialog some other way does not
            // leave this await hanging.
            await Task.WhenAny(dialogOkOrCancel.Task, dialogReference.Result!);

            (bool? Success, string? Message) result = (null, null);
            if (dialogOkOrCancel.Task.IsCompleted && dialogOkOrCancel.Task.Result)
                result = await UpdateFirmware(device);

            dialogReference.Close();

            return result;
        }

        /// <summary>
        /// Checks the picked file's name against the device before running the same dialog and
        /// update path as a cached firmware file.
        /// </summary>
        public async Task<(bool? Success, string? Message)> ShowFirmwareUpdateDialogFromLocalFile(DeviceViewModel device)
        {
            // A device with no update info gets an empty local placeholder, and that placeholder
            // is what the finally block restores, so HasNewFirmwareAvailable still reports no
            // update afterwards.
            if (device.FirmwareUpdateInfo is null)
                device.FirmwareUpdateInfo = new FirmwareUpdateInfoLocal();

            var expectedFileExtension = FirmwareUpdateInfo.GetFirmwareFileExtension(device.FirmwareId);
            if (string.IsNullOrEmpty(expectedFileExtension))
                return (false, _appLocalizer["Common.UpdateByFirmwareFileNotSupported"]);

            var fileInfo = await _devicePlatformService.OpenFile([expectedFileExtension]);
            // Both values null means the file picker was cancelled, which is reported as (null,
            // null).
            if (fileInfo.FileName == null && fileInfo.FileData == null)
                return (null, null);

            // The name is rejected unless it ends with the expected extension and yields a version
            // and at least one of firmware id and display version, since && binds tighter than ||.
            var fileInfos = FirmwareUpdateInfo.ParseFileInfos(fileInfo.FileName!);
            // ReSharper disable once InvertIf
            if (!fileInfo.FileName!.EndsWith(expectedFileExtension.FormatFileExtensions() ?? "?", StringComparison.OrdinalIgnoreCase) ||
                fileInfos.firmwareId == null && fileInfos.displayVersion == null ||
                fileInfos.version == null)
                return (false, _appLocalizer["Common.InvalidFirmwareFileName", fileInfo.FileName]);

            if (fileInfos.firmwareId != device.FirmwareId)
                return (false, _appLocalizer["Common.InvalidFirmwareFileId", fileInfos.firmwareId]);

            // The original update info comes back in the finally block, so the local file's info
            // is only in place during the dialog and the update, even when they throw.
            var backupFirmwareUpdateInfo = device.FirmwareUpdateInfo;
            try
            {
                device.FirmwareUpdateInfo = new FirmwareUpdateInfoLocal
                {
                    FirmwareId = fileInfos.firmwareId.Value,
                    Version = fileInfos.version.Value,
                    DisplayVersion = fileInfos.displayVersion,
                    FileName = fileInfo.FileName,
                    FileData = fileInfo.FileData
                };

                return await ShowFirmwareUpdateDialog(device);
            }
            finally
            {
                device.FirmwareUpdateInfo = backupFirmwareUpdateInfo;
            }
        }

        /// <summary>
        /// Marks the update as in progress with progress 0 and publishes that before the serial
        /// check, and the finally block clears the flag on every exit, including a wrong device or
        /// an exception.
        /// </summary>
        private async Task<(bool? Success, string? Message)> UpdateFirmware(DeviceViewModel device)
        {
            if (device.FirmwareUpdateInfo == null)
                return (null, null);

            try
            {
                device.FirmwareUpdateInfo.UpdateInProgress = true;
                device.FirmwareUpdateInfo.Progress = 0;
                OnPropertyChanged(nameof(DeviceView));

                if (!await device.CheckDeviceSerial())
                    return (false, _appLocalizer["Common.WrongDevice"]);

                var status = await ExecuteFirmwareUpdate(device);
                if (status == Status.Ok)
                {
                    // Shows the new version right away, without reading it back from the device.
                    device.FirmwareVersionString = device.FirmwareUpdateInfo.DisplayVersion;
                    return (true, null);
                }

                return (false, _appLocalizer.GetErrorStatusText(status, _appLocalizer["DeviceManager.UpdateFirmwareFailed"]));
            }
            catch
            {
                // Any exception from the serial check or the update becomes a generic localized
                // error instead of escaping to the dialog.
                return (false, _appLocalizer["Common.ErrorOccured"]);
            }
            finally
            {
                device.FirmwareUpdateInfo.UpdateInProgress = false;
                OnPropertyChanged(nameof(DeviceView));
            }
        }

        private async Task<Status> ExecuteFirmwareUpdate(DeviceViewModel device)
        {
            // Local firmware is read from its bytes in memory and remote firmware from the cached
            // file; await using disposes the stream once the update ends.
            await using Stream firmware = device.FirmwareUpdateInfo is FirmwareUpdateInfoLocal firmwareUpdateInfoLocal ? new MemoryStream(firmwareUpdateInfoLocal.FileData) : _fileCache.OpenFile(GetFirmwareFileCacheName(device.FirmwareUpdateInfo!.FileUrl));

            var status = await device.UpdateFirmware(firmware, progressPercent=>
            {
                // Each progress report is rounded to a whole percent, for example 42.6 becomes 43,
                // and every report raises PropertyChanged.
                device.FirmwareUpdateInfo!.Progress = (int)Math.Round(progressPercent, 0);
                OnPropertyChanged(nameof(DeviceView));
            });

            if (status == Status.Ok)
            {
                device.ForceUpdateStatus = true;

                if (device.UseSoftApSettings is not null && ConnectionController.IsConnectedToSoftApSsid)
                {
                    // We switch from Wifi-Soft-Ap to LAN-Wifi
                    await ConnectionController.Disconnect(); // switch from -- Wifi:SoftAp --
                    await ConnectionController.Connect(true); // switch to LAN
                }
            }

            return status;
        }

        /// <summary>
        /// Reads measurement data first and then status for the first DeviceView entry; an empty
        /// view makes the poll do nothing.
        /// </summary>
        private async Task ReadMeasurement(CancellationToken cancellationToken)
        {
            var deviceViewItem = DeviceView.FirstOrDefault();
            if (deviceViewItem is null)
                return;

            await ReadMeasureData(deviceViewItem, cancellationToken);
            await ReadStatus(deviceViewItem, cancellationToken);

            // A cancelled poll does not raise PropertyChanged, so a stopped poll sends no update
            // to the view.
            if (!cancellationToken.IsCancellationRequested)
                OnPropertyChanged(nameof(DeviceView));
        }

        private async Task ReadMeasureData(DeviceViewModel device, CancellationToken cancellationToken)
        {
            var measurementData = await device.ReadMeasureData(cancellationToken);
            if (measurementData != null)
            {
                // Replaces the whole list, with each value's localized name built as
                // "Parameter.{ValueType}" and its text formatted with a unit by the UnitConverter.
                device.Values = measurementData.Values.Select(value =>
                        new MeasureViewData
                        {
                            Name = _appLocalizer[$"Parameter.{value.ValueType}"],
                            Value = _unitConverter.GetWithUnit(value.Value, value.ValueType),
                            Type = value.ValueType
                        })
                    .ToList();

                return;
            }

            // When no data comes back the rows stay but show "--.--", so the layout keeps its rows
            // while the device does not answer.
            foreach (var row in device.Values)
                row.Value = "--.--";
        }

        private static async Task ReadStatus(DeviceViewModel device, CancellationToken cancellationToken)
        {
            // Status is only read while the device is online; otherwise RmsOnline is set to null.
            if (device.IsOnline)
                await device.ReadStatus(cancellationToken);
            else device.RmsOnline = null;
        }

        private void InitDeviceInfo(DeviceViewModel device)
        {
            // Find gives null when no entry has a matching FirmwareId, and that null is passed on
            // to the device as it is.
            var supportedDevice = _deviceInfoFile.Devices.Find(x => x.FirmwareId == device.FirmwareId);
            device.InitDeviceInfo(supportedDevice);
        }

        private void ViewModelOnPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            // Only changes to SelectedDevices trigger Init; other property changes are ignored.
            if (e.PropertyName == nameof(DevicesViewModel.SelectedDevices))
                Init();
        }

        /// <summary>
        /// Keeps the last path segment of the URL under RMS-APP and FIRMWARE, so ".../fw/abc.bin"
        /// becomes RMS-APP/FIRMWARE/abc.bin where '/' is the separator; the cache check and the
        /// update both use this name.
        /// </summary>
        private static string GetFirmwareFileCacheName(string firmwareFileDownloadUrl)
        {
            var fileName = Path.GetFileName(firmwareFileDownloadUrl);
            return $"RMS-APP{Path.DirectorySeparatorChar}FIRMWARE{Path.DirectorySeparatorChar}{fileName}";
        }
    }
}
