namespace Brasatra.RMS.App.Client.ViewModel.Device;

/// <summary>
/// A device whose reachability is tracked; DevicesViewModel reports any change under this name.
/// </summary>
public interface IDevice
{
    bool Online { get; }
}
