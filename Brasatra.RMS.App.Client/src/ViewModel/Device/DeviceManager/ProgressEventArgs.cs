/*
 * Reports progress as a raw count against a maximum. ProgressPercent uses integer division, so 3
 * of 8 gives 37.
 */
namespace Brasatra.RMS.App.Client.ViewModel.Device.DeviceManager;
public class ProgressEventArgs
{
	public ProgressEventArgs(int progress, int maxValue)
	{
		Progress = progress;
		MaxValue = maxValue;
	}
	public int ProgressPercent => Progress * 100 / MaxValue;
	public int Progress { get; set; }
	public int MaxValue { get; set; }
}
