/*
 * Runs a one-time permission pass on native platforms. It checks location-when-in-use permission,
 * whether location services are on, and camera permission, and it asks only for what is not yet
 * granted. The result says whether the user was asked anything. A static flag marks the pass as
 * done, so later calls from any instance return false at once. On an unknown platform the method
 * returns false without setting the flag.
 */
using Microsoft.Extensions.Localization;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Devices;
using static Brasatra.RMS.App.Client.Dialog.TextDialogWithHideOption;
using Brasatra.RMS.App.Client.Interfaces.Tools;
using Brasatra.RMS.App.Client.Interfaces.Tools.Dialog;
using Brasatra.RMS.App.Lib.DevicePlatformService.Interfaces;
using Brasatra.RMS.App.Lib.Resources;

namespace Brasatra.RMS.App.Client.Tools.Permissions;
using Permissions = Microsoft.Maui.ApplicationModel.Permissions;

public class PermissionChecker
{
    private readonly IStringLocalizer<Brasatra.RMS.App.Lib.Resources.App> _localizer;
    private readonly IDevicePlatformService _devicePlatformService;

    /// <summary>
    /// Shared by all instances. It is set only at the end, so a call that throws midway leaves it
    /// false and the next call runs the whole pass again.
    /// </summary>
    private static bool _checked = false;

    public PermissionChecker(IStringLocalizer<Brasatra.RMS.App.Lib.Resources.App> localizer, IDevicePlatformService devicePlatformService)
    {
        _localizer = localizer;
        _devicePlatformService = devicePlatformService;
    }

    public async Task<bool> Check(IDialogHelper dialogHelper)
    {
        var askedSomething = false;
        if (DeviceInfo.Current.Platform == DevicePlatform.Unknown) // webassembly
        {
            return false;
        }

        if (_checked)
        {
            return false;
        }

        var checkLocationPermission = await Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>();
        if (checkLocationPermission != PermissionStatus.Granted)
        {
            // The request's outcome is not checked; asking counts even if the user denies.
            await Permissions.RequestAsync<Permissions.LocationWhenInUse>();
            askedSomething = true;
        }

        if (!await _devicePlatformService.IsLocationEnabled())
        {
            var dialogOptions = new TextDialogWithHideOptions
            {
                ButtonYesText = _localizer["Location.OpenSettings"],
                ButtonCancelText = _localizer["Common.Cancel"],
                Text = _localizer["Location.NeededForWifiScanning"],
                Title = _localizer["Common.Location"],
                ShowDoNotDisplayAnymore = false
            };

            // The dialog's "do not display anymore" option is off. Only Yes opens the settings and
            // counts as asking, while Cancel leaves askedSomething unchanged.
            var result = await dialogHelper.ShowTextDialogWithHideOption(dialogOptions);
            if (result.ButtonYesClicked)
            {
                await _devicePlatformService.OpenLocationSettings();
                askedSomething = true;
            }
        }

        var checkCameraPermission = await Permissions.CheckStatusAsync<Permissions.Camera>();
        if (checkCameraPermission != PermissionStatus.Granted)
        {
            await Permissions.RequestAsync<Permissions.Camera>();
            askedSomething = true;
        }

        _checked = true;
        return askedSomething;
    }
}
