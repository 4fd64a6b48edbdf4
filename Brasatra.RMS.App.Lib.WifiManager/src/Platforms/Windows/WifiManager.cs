/*
 * Implements the Wi-Fi manager on Windows through the WinRT WiFiAdapter API. Each public operation
 * first obtains the adapter from GetAdapter, which caches the first adapter found in a static
 * field shared by all instances. Scanning refreshes the adapter's NetworkReport, which connect and
 * disconnect then search, rescanning once when the wanted network is not listed. The enabled state
 * comes from a PowerShell query, and the current SSID comes from connected WLAN profiles read on
 * the UI dispatcher. Exceptions are caught and turned into null, false or an Unknown failure
 * reason.
 */
using System.Diagnostics;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Dispatching;
using OneOf;
using Brasatra.RMS.App.Lib.WifiManager.Extensions;
using Brasatra.RMS.App.Lib.WifiManager.Interfaces;
using Brasatra.RMS.App.Lib.WifiManager.Model;
using Brasatra.RMS.Utilities.TPL;
using Windows.Devices.WiFi;
using Windows.Networking.Connectivity;
using Windows.Security.Credentials;

namespace Brasatra.RMS.App.Lib.WifiManager.Platforms.Windows;

class WifiManager: IWifiManager
{
	/// <summary>
	/// Null until an adapter is found; while it stays null, every call searches again, and once set
	/// it is reused without refreshing.
	/// </summary>
	private static WiFiAdapter? _wifiAdapter;

	public Boolean SupportsWifiScanning => true;
	public Boolean WifiScanningThrottled => false;

	/// <summary>
	/// Null means the state could not be determined, not that Wi-Fi is off.
	/// </summary>
	async public Task<Boolean?> IsWifiEnabled() => await GetSystemWifiLogicallyEnabled();
	
	async public Task<String?> GetCurrentWifiSsid()
	{
		try
		{
			WiFiAdapter? adapter = await GetAdapter();
			if (adapter == null)
				return null;
		       
			// The profile query runs through the application's dispatcher, so Application.Current
			// must be set; otherwise the exception is caught and null returned.
			Func<Task<String?>> dlg = async () =>
			{
				IReadOnlyList<ConnectionProfile> profiles = 
					await NetworkInformation.FindConnectionProfilesAsync(
						new ConnectionProfileFilter
						{                 
							IsConnected = true,
							IsWlanConnectionProfile = true
						});

				// An SSID is returned only for exactly one connected WLAN profile; none or several
				// give null.
				if (profiles.Count == 1)                 
					return profiles[0].WlanConnectionProfileDetails.GetConnectedSsid();

				return null;
			};
			return await Application.Current!.Dispatcher.DispatchAsync(dlg);
		}
		catch
		{
			return null;
		}
	}

	async public Task<OneOf<ICollection<WifiScanResult>, WifiScanFailedReason>> ScanWifiNetworks()
	{
		try
		{
			WiFiAdapter? adapter = await GetAdapter();
			if (adapter == null)
				return WifiScanFailedReason.NoAdapterAvailable;

			// this doesn't mean that we can scan
			Boolean? wifiEnabled = await IsWifiEnabled();
			// A null (unknown) state still goes on to scan; only a definite false stops here.
			if (wifiEnabled == false)
				return WifiScanFailedReason.WifiDisabled;

			await adapter.ScanAsync();
			
			// Networks with blank SSIDs are dropped, and entries are grouped by SSID plus
			// frequency rounded to whole GHz, keeping the strongest. For example, 2,437,000 kHz
			// gives 2.437, which rounds to 2, and 5,180,000 gives 5. So the same name on 2.4 and 5
			// GHz stays as two entries, while two 5 GHz access points merge into one. The
			// adapter's byte bar count is cast straight to the enum.
			return 
				adapter.NetworkReport.AvailableNetworks
				.Where(n => !String.IsNullOrWhiteSpace(n.Ssid))
				.Select(n => new WifiScanResult
				{
					SSID = n.Ssid,
					FrequencyKhz = n.ChannelCenterFrequencyInKilohertz,
					SignalBars = (WifiScanResult.SignalBar)n.SignalBars
				})
				.GroupBy(n => new 
				{
					Ssid = n.SSID,
					FrequencyGhz = Math.Round(n.FrequencyKhz / 1000000.0, 0)
				})
				.Select(g => g.OrderByDescending(n => n.SignalBars).First())
				.ToList();
		}
		catch
		{
			// windows doesn't throw special exceptions for failures
			return WifiScanFailedReason.Unknown;
		}
	}

      public async Task<bool> ConnectToWifiNetwork(string ssid, string? password, int? frequencyKhz = null)
      {
	      try
	      {
		      WiFiAdapter? adapter = await GetAdapter();
		      if (adapter == null)
			      return false;

		      // The SSID must match exactly (ordinal, case-sensitive). The frequency filter
		      // applies only when given, and it must equal the center frequency in kHz exactly.
		      WiFiAvailableNetwork? network =
			      adapter
				      .NetworkReport
				      .AvailableNetworks
				      .FirstOrDefault(n => n.Ssid.Equals(ssid) &&
				                           (frequencyKhz == null || n.ChannelCenterFrequencyInKilohertz == frequencyKhz));

		      // not yet, scan and try again
		      if (network == null)
		      {
			      // Only the side effect of refreshing NetworkReport is used; the scan result
			      // itself is ignored.
			      await ScanWifiNetworks();

			      network =
				      adapter
					      .NetworkReport
					      .AvailableNetworks
					      .FirstOrDefault(n => n.Ssid.Equals(ssid) && (frequencyKhz == null || n.ChannelCenterFrequencyInKilohertz == frequencyKhz));
		      }

		      if (network == null)
			      return false;                              

		      // without password, reconnect
		      (bool isCompleted, var result) = String.IsNullOrWhiteSpace(password)
			                                       ? await AsyncHelper.RunWithTimeout(adapter.ConnectAsync(network, WiFiReconnectionKind.Manual).AsTask(), TimeSpan.FromSeconds(5))
			                                       : await AsyncHelper
				                                       .RunWithTimeout(adapter.ConnectAsync(network, WiFiReconnectionKind.Manual, new PasswordCredential { Password = password }).AsTask(), TimeSpan.FromSeconds(5));

		      // A connect attempt that does not finish within 5 seconds counts as a failure, and
		      // its result is read only if it completed.
		      WiFiConnectionStatus connectionStatus = isCompleted ? result.ConnectionStatus : WiFiConnectionStatus.UnspecifiedFailure;

		      Boolean connected = connectionStatus == WiFiConnectionStatus.Success;

		      if (connected)
		      {
			      //wait for up to 5 sec to verify SSID
			      DateTime maxWait = DateTime.Now.AddSeconds(5);
			      // Polls every 500 ms until the reported SSID matches or about 5 seconds pass.
			      // The outcome of this wait does not change the returned value.
			      while (ssid != await GetCurrentWifiSsid())
			      {
				      await Task.Delay(500);
				      if (DateTime.Now > maxWait)
					      break;
			      }
		      }

		      return connected;
	      }

	      catch
	      {
		      return false;
	      }
      }

      public async Task<bool> DisconnectCurrentNetwork(string? connectToKnownNetworkSsidAfter = null)
      {
	      try
	      {
		      WiFiAdapter? adapter = await GetAdapter();
		      if (adapter == null)
			      return false;
            
		      // If the requested network is already current, nothing is disconnected. With a null
		      // argument, this also returns true when no SSID is reported.
		      if (connectToKnownNetworkSsidAfter == await GetCurrentWifiSsid())
			      return true;

		      adapter.Disconnect();
        
		      if (connectToKnownNetworkSsidAfter != null)
		      {
			      // The reconnect uses automatic reconnection and no credential. Its outcome and
			      // timeout are ignored.
			      WiFiAvailableNetwork? network =
				      adapter
					      .NetworkReport
					      .AvailableNetworks
					      .FirstOrDefault(n => n.Ssid.Equals(connectToKnownNetworkSsidAfter));

			      // not yet, scan and try again
			      if (network == null)
			      {
				      await ScanWifiNetworks();

				      network =
					      adapter
						      .NetworkReport
						      .AvailableNetworks
						      .FirstOrDefault(n => n.Ssid.Equals(connectToKnownNetworkSsidAfter));
			      }

			      //only if available
			      if (network != null)						       
				      await AsyncHelper.RunWithTimeout(adapter.ConnectAsync(network, WiFiReconnectionKind.Automatic).AsTask(), TimeSpan.FromSeconds(5));                                    

		      }

		      // True means the disconnect was issued, not that any reconnect succeeded.
		      return true;

	      }
	      catch
	      {
		      return false;
	      }
      }


      async private static Task<WiFiAdapter?> GetAdapter()
      {
	      if (_wifiAdapter == null)
		      _wifiAdapter = (await WiFiAdapter.FindAllAdaptersAsync()).FirstOrDefault();

	      return _wifiAdapter;
      }

      async private static Task<Boolean?> GetSystemWifiLogicallyEnabled()
      {
	      try
	      {
		      // Queries the SoftwareRadioOff advanced property of the adapter named exactly
		      // "Wi-Fi".
		      ProcessStartInfo psi = new()
		      {
			      FileName = "powershell.exe",
			      Arguments =
				      "Get-NetAdapterAdvancedProperty -Name \"Wi-Fi\" -AllProperties -RegistryKeyword \"SoftwareRadioOff\" | Select -ExpandProperty RegistryValue",
			      RedirectStandardOutput = true,
			      UseShellExecute        = false,
			      CreateNoWindow         = true
		      };

		      using Process? process = Process.Start(psi);
		      
		      await process!.WaitForExitAsync();

		      //result (1 = WiFi disabled, 0 = enabled)
		      Int32? netFlag = Int32.TryParse((await process!.StandardOutput.ReadToEndAsync())?.Trim(), out int netFlagRes)
			      ? netFlagRes
			      : null;

		      // Empty or non-numeric output leaves the state unknown (null), and any number other
		      // than 0 is read as disabled.
		      if (netFlag.HasValue)
			      return netFlag.Value == 0;
	      }		
	      catch { }
        
	      // Exceptions, such as PowerShell failing to start, also end here as unknown.
	      return null;	
      }
}
