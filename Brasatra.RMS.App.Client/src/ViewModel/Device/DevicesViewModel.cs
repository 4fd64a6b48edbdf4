/*
 * Keeps the saved list of device view models and the current selection, both backed by the
 * configuration store. Load creates an instance and runs LoadDevices synchronously. LoadDevices
 * rebuilds each device from its save model, subscribes to its OnlineChanged event, then restarts
 * the RF device controller. AddDevice and RemoveDevice change Devices, keep SelectedDevices within
 * it, and write the whole list back through SaveDevices in the same SavedDevices shape that
 * LoadDevices reads.
 */
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Text.Json.Serialization;
using Brasatra.RMS.App.Client.ViewModel.Base;
using Brasatra.RMS.App.Client.ViewModel.Device.MeasureHistory;
using Brasatra.RMS.App.Lib.ConfigurationStore.Interfaces;
using Brasatra.RMS.App.Lib.DeviceDriver.Interfaces;
using Brasatra.RMS.Utilities.TPL;

namespace Brasatra.RMS.App.Client.ViewModel.Device;

public class DevicesViewModel : BaseViewModel
{
    /// <summary>
    /// Written to and read from the configuration store as one object holding each device's save
    /// model.
    /// </summary>
    public class SavedDevices
    {
        public ICollection<DeviceViewModel.SaveModel> Entries { get; set; } = new List<DeviceViewModel.SaveModel>();
    }

    private readonly IConfigurationStore _configurationStore;
    private readonly IDeviceDriverFactory _deviceDriverFactory;
    private readonly IRmsRfDeviceController _rmsRfDeviceController;
    private readonly DevicesMeasureHistoryViewModel _measureHistory;

    public event EventHandler? DeviceAdded;

    /// <summary>
    /// Construction goes through Load, so an instance starts with both collections registered and
    /// the saved devices loaded.
    /// </summary>
    [JsonConstructor]
    private DevicesViewModel(IConfigurationStore configurationStore, IDeviceDriverFactory deviceDriverFactory, IRmsRfDeviceController rmsRfDeviceController, DevicesMeasureHistoryViewModel measureHistory)
    {
        _configurationStore = configurationStore;
        _deviceDriverFactory = deviceDriverFactory;
        _rmsRfDeviceController = rmsRfDeviceController;
        _measureHistory = measureHistory;

        SetValue(new ObservableCollection<DeviceViewModel>(), "Devices");
        SetValue(new ObservableCollection<DeviceViewModel>(), "SelectedDevices");
    }

    public IList<DeviceViewModel> Devices => GetValue<IList<DeviceViewModel>>("Devices");

    public IList<DeviceViewModel> SelectedDevices => GetValue<IList<DeviceViewModel>>("SelectedDevices");

    /// <summary>
    /// Null when no device or more than one device is selected; for example, two selected devices
    /// give null.
    /// </summary>
    public DeviceViewModel? SingleSelectedDevice => SelectedDevices?.Count == 1 ? SelectedDevices[0] : null;

    public static DevicesViewModel Load(IConfigurationStore store, IDeviceDriverFactory deviceDriverFactory, IRmsRfDeviceController rmsRfDeviceController, 
        DevicesMeasureHistoryViewModel measureHistory)
    {
        var viewModel = new DevicesViewModel(store, deviceDriverFactory, rmsRfDeviceController, measureHistory);

        AsyncHelper.RunSync(viewModel.LoadDevices);

        return viewModel;
    }

    public async Task SaveDevices()
    {
        var savedDevices = new SavedDevices()
        {
            Entries = Devices.Select(viewModel => viewModel.ToSaveModel()).ToList(),
        };

        await _configurationStore.WriteConfigurationObject(savedDevices);
    }

    public async Task SelectDevicesBySerial(params int[] toSelectDeviceSerials)
    {
        // If we force yield, we can ignore using ConfigureAwait(false) for all following async calls.
        // This assures that all following async code is executed on a background thread.
        await Task.Yield();

        // Serials are compared as sets, so order and duplicates are ignored. Asking for 7, 5, 5
        // while devices 5 and 7 are selected returns early with no notification.
        if (toSelectDeviceSerials.ToHashSet().SetEquals(SelectedDevices.Select(d => d.Serial)))
        {
            return;
        }

        // The selection is rebuilt in Devices order rather than argument order, and serials with
        // no matching device are dropped. Events are held back during the rebuild and one
        // notification follows it.
        ExecuteWithoutEventRaising(() =>
        {
            SelectedDevices.Clear();

            foreach (var device in Devices.Where(d => toSelectDeviceSerials.Contains(d.Serial)))
            {
                SelectedDevices.Add(device);
            }
        });

        OnPropertyChanged(nameof(SelectedDevices));
    }

    public async Task AddDevice(DeviceViewModel deviceViewModel)
    {
        // A view model whose serial is already present replaces the existing one at its index
        // instead of being appended.
        var existing = Devices.FirstOrDefault(d => d.Serial == deviceViewModel.Serial);
        if (existing == null)
        {
            // Only a newly added device gets a timestamp; a replacement keeps whatever value it
            // carries.
            deviceViewModel.AddedAt = DateTime.UtcNow;

            Devices.Add(deviceViewModel);
            deviceViewModel.OnlineChanged += DeviceOnlineChanged;
        }
        else
        {
            var index = Devices.IndexOf(existing);
            // The old instance is unsubscribed before disposal so its events no longer reach this
            // view model.
            Devices[index].OnlineChanged -= DeviceOnlineChanged;
            Devices[index].Dispose();

            Devices[index] = deviceViewModel;

            Devices[index].OnlineChanged += DeviceOnlineChanged;

            // A selected old instance is replaced in the selection too, so SelectedDevices never
            // holds a device missing from Devices.
            var selectedIndex = SelectedDevices.IndexOf(existing);
            if (selectedIndex >= 0)
            {
                SelectedDevices[selectedIndex] = deviceViewModel;
            }
        }

        // The list is saved and DeviceAdded is raised for both new and replaced devices.
        await SaveDevices();
        DeviceAdded?.Invoke(this, EventArgs.Empty);
    }

    public async Task RemoveDevice(DeviceViewModel device)
    {
        Devices.Remove(device);
        SelectedDevices.Remove(device);

        device.OnlineChanged -= DeviceOnlineChanged;

        // The RF controller is also told to drop the serial before the shortened list is saved.
        _rmsRfDeviceController.RemoveUnpairDevice(device.Serial);

        // Save changes
        await SaveDevices();
    }

    private void DeviceOnlineChanged(object? sender, EventArgs e)
    {
        // Any device's online change is reported as an Online change on this view model.
        OnPropertyChanged(nameof(IDevice.Online));
    }

    private async Task LoadDevices()
    {
        SelectedDevices.Clear();
        Devices.Clear();

        var savedDevices = await _configurationStore.ReadConfigurationObject<SavedDevices>();
        // A missing configuration object loads as an empty list.
        var saveModels = savedDevices?.Entries ?? Array.Empty<DeviceViewModel.SaveModel>();
        foreach (var saveModel in saveModels)
        {
            // A save model that fails to convert is skipped so the others still load. With a
            // debugger attached, execution breaks at that point.
            try
            {
                var deviceViewModel = DeviceViewModel.FromSaveModel(_deviceDriverFactory, _rmsRfDeviceController, _measureHistory, saveModel);
                deviceViewModel.OnlineChanged += DeviceOnlineChanged;

                Devices.Add(deviceViewModel);
            }
            catch
            {
                if (Debugger.IsAttached) { Debugger.Break(); }
            }
        }

        await _rmsRfDeviceController.Restart();
    }
}
