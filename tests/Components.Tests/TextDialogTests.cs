/*
 * Drives the text dialog with a "do not display anymore" option from start to finish. It shows the
 * dialog through the dialog helper inside a rendered dialog provider, ticks the checkbox and
 * clicks the yes button. It then checks that the choice reached the settings singleton and the
 * configuration store, and that the next show is confirmed automatically without rendering a
 * dialog.
 */
using Brasatra.RMS.App.Client.Interfaces.Tools.Dialog;
using Brasatra.RMS.App.Client.Model;
using Brasatra.RMS.App.Lib.ConfigurationStore.Interfaces;
using MudBlazor;
using static Brasatra.RMS.App.Client.Dialog.TextDialogWithHideOption;

namespace Components.Tests;

public class TextDialogTests(AppFixture app) : AppTestContext(app)
{
    [Fact]
    public async Task DoNotShowAgainIsRememberedInTheSettings()
    {
        var provider = Render<MudDialogProvider>();
        var options = new TextDialogWithHideOptions
        {
            Title = "Wi-Fi", Text = "Scan failed", ButtonYesText = "OK", ShowDoNotDisplayAnymore = true,
            DoNotDisplayAnymoreGet = settings => settings.AutoConfirmDialogWifiScanFailed,
            DoNotDisplayAnymoreSet = settings => settings.AutoConfirmDialogWifiScanFailed = true,
        };

        // Started on the renderer's dispatcher but not awaited yet, because the task finishes only
        // after the click below closes the dialog.
        var shown = provider.InvokeAsync(() => Get<IDialogHelper>().ShowTextDialogWithHideOption(options));
        // Waits until the dialog has rendered its checkbox.
        provider.WaitForElement("input[type=checkbox]").Change(true);
        provider.FindAll("button").Single(b => b.TextContent.Trim() == "OK").Click();

        var result = await shown;
        Assert.True(result.ButtonYesClicked && result.DoNotDisplayAnymoreChecked);
        Assert.True(Get<SettingsData>().AutoConfirmDialogWifiScanFailed);
        // Reloading from the store shows that the flag was persisted, not only set on the
        // singleton.
        Assert.True(SettingsData.LoadSettings(Get<IConfigurationStore>()).AutoConfirmDialogWifiScanFailed);
        Assert.True((await provider.InvokeAsync(() => Get<IDialogHelper>().ShowTextDialogWithHideOption(options))).AutoConfirmed);
        // No checkbox is found, so the auto-confirmed second show rendered no dialog.
        Assert.Empty(provider.FindAll("input[type=checkbox]"));
    }
}
