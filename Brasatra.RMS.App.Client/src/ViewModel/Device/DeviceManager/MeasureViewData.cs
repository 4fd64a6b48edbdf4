/*
 * Plain holder for one measure point's type, name and formatted value shown in the device manager.
 */
using wDevicePortable.Driver.Enums;

namespace Brasatra.RMS.App.Client.ViewModel.Device.DeviceManager;
public class MeasureViewData
{
	public MeasurePointType Type { get; set; }

	public string Name { get; set; } = string.Empty;

	public string Value { get; set; } = string.Empty;
}
