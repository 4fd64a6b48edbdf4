/*
 * Holds one scanned network: its SSID, channel frequency in kilohertz and a 0–4 signal bar count.
 */
namespace Brasatra.RMS.App.Lib.WifiManager.Model;

public class WifiScanResult
{
	public String  SSID { set; get; }
	public Int32       FrequencyKhz { set; get; }
	public SignalBar SignalBars { set; get; }

	public enum SignalBar : byte
	{
		Bar0, Bar1, Bar2, Bar3, Bar4,
	}
}
