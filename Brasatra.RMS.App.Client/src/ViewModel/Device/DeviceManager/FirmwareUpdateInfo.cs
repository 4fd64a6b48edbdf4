/*
 * Describes one firmware update offered for a device, with id, packed version, display version,
 * download URL and a Progress value that raises change notification. ParseFileInfos derives the id
 * and version from a file name, and GetFirmwareFileExtension maps a firmware id to the file dialog
 * pattern for its format. FirmwareUpdateInfoLocal holds a firmware file loaded from disk instead
 * of a URL.
 */
using System.Globalization;
using Brasatra.RMS.App.Client.ViewModel.Base;
using Brasatra.RMS.Utilities.Extensions;
using wDevicePortable.Driver.Enums;

namespace Brasatra.RMS.App.Client.ViewModel.Device.DeviceManager;
public class FirmwareUpdateInfo : BaseViewModel
{
	public int FirmwareId { get; set; }
	public int Version { get; set; }

	public string DisplayVersion { get; set; } = string.Empty;

	public string FileUrl { get; set; } = string.Empty;

	public bool UpdateInProgress { get; set; }
	public int Progress { get => GetValue<int>(); set => SetValue(value); }

	/// <summary>
	/// Returns all nulls unless the name without its extension has at least two '_'-separated
	/// parts, a part starting with "ID" (any case) followed by an integer, and a part starting with
	/// "V" followed by an invariant float. A missing ID part makes TryParse fail on null. Take
	/// "fw_ID12_V1.25.bin": the id is 12, the major version is 1 and the minor is 25 (the digits
	/// after the point of "1.25"). The display text is "V1.25". On little-endian hardware the bytes
	/// {25, 1} pack to 0x0119, which is 281.
	/// </summary>
	public static (int? firmwareId, string displayVersion, ushort? version) ParseFileInfos(string fileName)
	{
		if (string.IsNullOrWhiteSpace(fileName))
		{
			return (null, default, null);
		}

		fileName = Path.GetFileNameWithoutExtension(fileName);
		var pars = fileName.Split('_');
		if (pars.Length < 2)
		{
			return (null, default, null);
		}
		var id = Array.Find(pars, p => p.StartsWith("ID", StringComparison.OrdinalIgnoreCase));
		if (id?.Length < 3 || !int.TryParse(id?[2..], out var firmwareId))
		{
			return (null, default, null);
		}
		var ver = Array.Find(pars, p => p.StartsWith("V", StringComparison.OrdinalIgnoreCase));
		if (ver?.Length < 2 || !float.TryParse(ver?[1..], CultureInfo.InvariantCulture, out var version))
		{
			return (null, default, null);
		}
		var major = (byte)Math.Floor(version).Limit(0, 255);
		var minor = (byte)int.Parse(version.ToString("0.0##", CultureInfo.InvariantCulture).Split('.')[1]).Limit(0, 255);
		Span<byte> majorMinor = stackalloc byte[2] { minor, major };
		ushort packedVersion = BitConverter.ToUInt16(majorMinor);
		return (firmwareId, $"V{version.ToString("0.0##", CultureInfo.InvariantCulture)}", packedVersion);
	}

	/// <summary>
	/// Returns "*.bin" or "*.hex" for the listed ids and null for any other id.
	/// </summary>
	public static string GetFirmwareFileExtension(int firmwareId) => (FirmwareID)firmwareId switch
	{
		FirmwareID.RMSW10b_Dbino_D4x
		or FirmwareID.RMSW10_Dbino_D4x
		or FirmwareID.RMSW10_No_Psu
		or FirmwareID.RMSW10_No_Psu_No_Screen
		or FirmwareID.RMSW10_No_psu_extended_firmware
		or FirmwareID.RMSW10_D20
		or FirmwareID.RMSW10_Sigfox_D20
		or FirmwareID.RMSW10_LoRa_P
		or FirmwareID.RMSW10_LoRa_D20
		or FirmwareID.RMSW10_LoRaWan_P
		or FirmwareID.RMSW10_LoRaWan_D20
		or FirmwareID.RMSW10_Sigfox_Data_Logger
		or FirmwareID.RMSW10_v2max
		or FirmwareID.Dstick
		or FirmwareID.Dstick_dual
		or FirmwareID.MP5
		or FirmwareID.MP5_dual
		or FirmwareID.QTW10_WiFi
		or FirmwareID.QTW10_pro
		or FirmwareID.QTW10_LoRaWAN_D20
		or FirmwareID.Bootloader => "*.bin",
		FirmwareID.RMSW10b
		or FirmwareID.RMSKTW10b
		or FirmwareID.MPW10
		or FirmwareID.RMSW10v2
		or FirmwareID.RMSW10v2_no_rf_pad
		or FirmwareID.DL4x => "*.hex",
		_ => null,
	};
}

/// <summary>
/// Firmware taken from a local file. Reading FileUrl through this type throws. Through a
/// FirmwareUpdateInfo reference the hidden base property is still used.
/// </summary>
public class FirmwareUpdateInfoLocal : FirmwareUpdateInfo
{
	public string FileName { get; set; } = string.Empty;
	public byte[] FileData { get; set; } = [];
	public new string FileUrl => throw new InvalidOperationException();
}
