/*
 * Shows application settings as editable property rows and writes edits back. Init regenerates
 * Properties from the settings object through PropertyViewGenerator. Save copies the rows into the
 * settings, saves them through the configuration store, and reapplies the unit converters and
 * display decimals from the saved values.
 */
using System.Collections.ObjectModel;
using Microsoft.Extensions.Localization;
using Brasatra.RMS.App.Client.Model;
using Brasatra.RMS.App.Client.Tools.UnitConverter;
using Brasatra.RMS.App.Client.ViewModel.Base;
using Brasatra.RMS.App.Client.ViewModel.Properties;
using Brasatra.RMS.App.Lib.ConfigurationStore.Interfaces;

namespace Brasatra.RMS.App.Client.ViewModel.Extras.Settings;

public class SettingsDataViewModel : BaseViewModel
{
    private readonly SettingsData _settings;
    private readonly IStringLocalizer<Lib.Resources.SettingsData> _localizer;
    private readonly IConfigurationStore _configurationStore;
    private readonly UnitConverter _unitConverter;

    public SettingsDataViewModel(SettingsData settings, IStringLocalizer<Lib.Resources.SettingsData> localizer, IConfigurationStore configurationStore, UnitConverter unitConverter)
    {
        _settings = settings;
        _localizer = localizer;
        _configurationStore = configurationStore;

        SetValue(new ObservableCollection<PropertyViewData>(), nameof(Properties));

        Init();

        _unitConverter = unitConverter;
    }

    public IList<PropertyViewData> Properties => GetValue<IList<PropertyViewData>>();

    /// <summary>
    /// True if the store reported either a failed read or a failed write.
    /// </summary>
    public bool HasDbError => _configurationStore.HasReadError || _configurationStore.HasWriteError;

    public void Init()
    {
        // Rows are replaced with events suppressed, and then a single Properties notification is
        // raised.
        ExecuteWithoutEventRaising(() =>
        {
            Properties.Clear();

            var viewGenerator = new PropertyViewGenerator(_localizer);

            foreach (var item in viewGenerator.GetPropertyViewData(_settings))
            {
                Properties.Add(item);
            }
        });

        OnPropertyChanged(nameof(Properties));
    }

    public async Task Save()
    {
        // Order matters: the settings must hold the edited values before they are saved and before
        // converters and decimals are rebuilt from them.
        PropertyViewGenerator.SetProperties(_settings, Properties);

        await _settings.SaveSettings(_configurationStore);

        UnitConverterInitializer.AddDefaultTypeConverters(_unitConverter, _settings);

        _unitConverter.DisplayDecimals = _settings.Decimals;
    }
}
