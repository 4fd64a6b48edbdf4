using MudBlazor;
using static Brasatra.RMS.App.Client.Dialog.TextDialogWithHideOption;

namespace Brasatra.RMS.App.Client.Tools.Dialog;

public partial class DialogHelper
{
    /// <summary>
    /// Shows the text dialog unless the user chose not to see it again (then AutoConfirmed). A dialog
    /// closed without a button, or by CloseDialogRequest, is Canceled. Yes with the box checked stores
    /// the choice in the settings.
    /// </summary>
    public async Task<TextDialogWithHideResult> ShowTextDialogWithHideOption(TextDialogWithHideOptions options)
    {
        if (options.DoNotDisplayAnymoreGet?.Invoke(_settings) == true)
            return new TextDialogWithHideResult { AutoConfirmed = true };

        var parameters = new DialogParameters<Client.Dialog.TextDialogWithHideOption> { { d => d.Options, options } };
        var dialogOptions = new DialogOptions { BackgroundClass = "blur-background-dialog", BackdropClick = false };
        var dialog = await _dialogService.ShowAsync<Client.Dialog.TextDialogWithHideOption>(options.Title, parameters, dialogOptions);
        await using var closeRegistration = options.CloseDialogRequest?.Register(() => dialog.Close());

        var dialogResult = await dialog.Result;
        if (dialogResult?.Data is not TextDialogWithHideResult result)
            return new TextDialogWithHideResult { Canceled = true };

        if (result.ButtonYesClicked && result.DoNotDisplayAnymoreChecked && options.DoNotDisplayAnymoreSet != null)
        {
            options.DoNotDisplayAnymoreSet(_settings);
            await _settings.SaveSettings(_configurationStore);
        }
        return result;
    }
}
