/*
 * Partial class that implements IDialogHelper. Its constructor takes the MudBlazor dialog service,
 * the configuration store and the app settings and keeps them in read-only fields for use by the
 * class.
 */
using MudBlazor;
using static Brasatra.RMS.App.Client.Dialog.TextDialogWithHideOption;
using Brasatra.RMS.App.Client.Interfaces.Tools.Dialog;
using Brasatra.RMS.App.Lib.ConfigurationStore.Interfaces;
using Brasatra.RMS.App.Client.Model;

namespace Brasatra.RMS.App.Client.Tools.Dialog;

public partial class DialogHelper : IDialogHelper
{
    private readonly IDialogService _dialogService;
    private readonly IConfigurationStore _configurationStore;
    private readonly SettingsData _settings;

    public DialogHelper(IDialogService dialogService, IConfigurationStore configurationStore,
        SettingsData settings)
    {
        _dialogService = dialogService;
        _configurationStore = configurationStore;
        _settings = settings;
    }
}
