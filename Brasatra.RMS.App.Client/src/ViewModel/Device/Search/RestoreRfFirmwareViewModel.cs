/*
 * Drives the RF controller's firmware restore mode and keeps the lists the view shows.
 * InitRestoreMode starts the controller if needed, subscribes to restore progress and enters
 * restore mode. ExitRestoreMode undoes that and empties both lists. LoadFile lets the user pick a
 * firmware file and hands its bytes to the controller under the firmware id parsed from the name,
 * keeping one entry per id. Progress events replace the matching RunningUpdate entry, so each
 * entry shows the latest state for its source address and firmware.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using wDevicePortable.Driver;
using wDevicePortable.Driver.Enums;
using Brasatra.RMS.App.Client.ViewModel.Base;
using Brasatra.RMS.App.Client.ViewModel.Device.DeviceManager;
using Brasatra.RMS.App.Lib.DeviceDriver.Interfaces;
using Brasatra.RMS.App.Lib.DevicePlatformService.Interfaces;
using Brasatra.RMS.Utilities.File;
using static wDevicePortable.Wireless.Driver.wRfDeviceControllerAsync;
using Brasatra.RMS.App.Lib.DeviceDriver.Rms;
using Brasatra.RMS.App.Lib.DeviceDriver.RmsRf;


namespace Brasatra.RMS.App.Client.ViewModel.Device.Search
{
	public class RestoreRfFirmwareViewModel : BaseViewModel
	{
		public record LoadedFile
		{
			public required int FirmwareId { get; init; }
			public required string Filename { get; init; }
		}

		public record RunningUpdate
		{
			public required byte SourceAddress { get; init; }
			public required FirmwareID FirmwareId { get; init; }
			public required decimal ProgressPercent { get; init; }
			public required bool IsEnded { get; init; }
		}

		readonly IRmsRfDeviceController _rf;
		readonly IDevicePlatformService _devicePlatformService;
		public RestoreRfFirmwareViewModel(
			IRmsRfDeviceController rf,
			IDevicePlatformService devicePlatformService)
		{
			_rf = rf;
			_devicePlatformService = devicePlatformService;
		}

		public bool InRestoreMode
		{
			get => GetValue<bool>();
			set => SetValue(value);
		}

		public ICollection<LoadedFile> LoadedFiles { get; } = new List<LoadedFile>();
		public ICollection<RunningUpdate> RunningUpdates { get; } = new List<RunningUpdate>();

		public async Task InitRestoreMode()
		{
			if(!_rf.Running)
			{
				await _rf.Restart();
			}

			_rf.DeviceRestoreFirmwareUpdateProgress += OnDeviceRestoreFirmwareUpdateProgress;
			await _rf.StartFirmwareRestoreMode();
			// The flag is raised only after the controller has entered restore mode.
			InRestoreMode = true;
		}

		public async Task ExitRestoreMode()
		{
			// The flag is lowered and the handler detached before stopping, so the lists cleared
			// afterwards are not refilled by progress events.
			InRestoreMode = false;
			_rf.DeviceRestoreFirmwareUpdateProgress -= OnDeviceRestoreFirmwareUpdateProgress;
			await _rf.StopFirmwareRestoreMode();
			LoadedFiles.Clear();
			RunningUpdates.Clear();
		}

		public async Task<bool> LoadFile()
		{
			string fileExt = FirmwareUpdateInfo.GetFirmwareFileExtension(6);
			(string? fileName, byte[]? firmwareFile) = await _devicePlatformService.OpenFile([fileExt]);
			// A cancelled pick, with no name or no bytes, returns false and changes nothing.
			if (fileName == null || firmwareFile == null)
			{
				return false;
			}

			(int? firmwareId, _, _) = FirmwareUpdateInfo.ParseFileInfos(fileName);
			// If the formatter yields null, the name is compared with "?", so an ordinary name
			// fails. A name without a parsable firmware id is also rejected.
			if (fileName.EndsWith(FileExtensionsHelper.FormatFileExtensions(fileExt, true, false) ?? "?", StringComparison.OrdinalIgnoreCase) == false
				|| firmwareId == null)
			{
				return false;
			}

			_rf.AddFirmwareRestoreFile(firmwareId.Value, firmwareFile);

			// The ToList snapshot allows removal while iterating. Loading a second file for the
			// same id replaces the earlier entry.
			foreach (var lf in LoadedFiles.Where(lf => lf.FirmwareId == firmwareId.Value).ToList())
			{
				LoadedFiles.Remove(lf);
			}

			LoadedFiles.Add(new LoadedFile()
			{
				FirmwareId = firmwareId.Value,
				Filename = fileName,
			});
			// List changes raise no notification by themselves, so one is raised here by hand.
			OnPropertyChanged(nameof(LoadedFiles));
			return true;
		}

		private void OnDeviceRestoreFirmwareUpdateProgress(object? sender, FirmwareUpdateProgressEventArgs e)
		{
			// An event with the default firmware id matches any entry for that source address.
			// Otherwise both the address and the id must match.
			var lastUpdState = RunningUpdates
				.FirstOrDefault(u => u.SourceAddress == e.SourceAddress
					&&(u.FirmwareId  == e.FirmwareId
						|| e.FirmwareId == default(FirmwareID))
				);

			if (lastUpdState != null)
			{
				RunningUpdates.Remove(lastUpdState);
			}

			var fwId = e.FirmwareId;
			// A default id inherits the previous entry's id, or stays default when there was none.
			// For example, an entry (address 5, firmware A, 40%) followed by an event (5, default,
			// 60%) becomes (5, A, 60%).
			if (fwId == default(FirmwareID)
				&& lastUpdState?.FirmwareId != fwId)
			{
				fwId = lastUpdState?.FirmwareId ?? default(FirmwareID);
			}

			var runningUpdate = new RunningUpdate()
			{
				SourceAddress = e.SourceAddress,
				FirmwareId = fwId,
				ProgressPercent = e.ProgressPercent,
				IsEnded = e.IsEndRequest,
			};

			RunningUpdates.Add(runningUpdate);
			OnPropertyChanged(nameof(RunningUpdates));
		}
	}
}
