using Microsoft.Extensions.Localization;
using Brasatra.RMS.App.Client.ViewModel.Base;
using Brasatra.RMS.App.Lib.ConfigurationStore.Interfaces;
using Brasatra.RMS.App.Lib.Resources;

namespace Brasatra.RMS.App.Client.ViewModel.Extras
{
    /// <summary>Manages the list of saved RMS connection profiles shown in the settings page.</summary>
    public class RmsSetupViewModel : BaseViewModel
    {
        private readonly IConfigurationStore _configurationStore;
        private readonly string _rmsDefaultName;

        /// <summary>All saved RMS connection configurations.</summary>
        public List<RmsConnectionData> RmsConfigurations { get; set; } = [];

        /// <summary>Initialises the RMS setup view model.</summary>
        public RmsSetupViewModel(IConfigurationStore configurationStore, IStringLocalizer<Brasatra.RMS.App.Lib.Resources.App> localizer)
        {
            _configurationStore = configurationStore;
            _rmsDefaultName = localizer["RmsSetup.DefaultName"];
        }

        /// <summary>Adds a new default RMS configuration profile.</summary>
        public void AddRms()
        {
            InitRmsDefaultSettings();
        }

        /// <summary>Removes the given configuration profile and persists the change.</summary>
        public async Task DeleteRms(RmsConnectionData rms)
        {
            // Remove on a missing item returns false silently, and the save still runs.
            if (RmsConfigurations.Count > 0)
            {
                RmsConfigurations.Remove(rms);
                await SaveRmsConfiguration();
            }
        }

        /// <summary>
        /// Reads the RMS configuration from the store and populates
        /// <see cref="RmsConfigurations"/>.
        /// </summary>
        public async Task LoadConfiguration()
        {
            var configuration = await _configurationStore.ReadConfigurationObject<RmsConfiguration>();
            // A missing stored configuration yields an empty list rather than null.
            RmsConfigurations = configuration?.Configurations ?? [];
            foreach (var r in RmsConfigurations)
            {
                // Captures the token-relevant hash so the save can tell whether the cached token
                // is still valid.
                r.OnAfterLoad();
            }
        }

        /// <summary>Persists all RMS configurations to the configuration store.</summary>
        public async Task SaveRmsConfiguration()
        {
            // removed all default configurations without information
            while (RmsConfigurations.Count > 0)
            {
                // Only trailing untouched default profiles are pruned; a default in the middle of
                // the list is kept, preserving order.
                if (RmsConfigurations[^1].IsDefault(_rmsDefaultName))
                {
                    RmsConfigurations.RemoveAt(RmsConfigurations.Count - 1);
                }
                else break;
            }

            var configuration = new RmsConfiguration() { Configurations = RmsConfigurations };
            foreach (var r in configuration.Configurations)
            {
                // Must run before the write so tokens invalidated by URL, company or user name
                // changes are not persisted.
                r.OnBeforeSave();
            }
            await _configurationStore.WriteConfigurationObject(configuration);
        }

        private void InitRmsDefaultSettings()
        {
            var rms = new RmsConnectionData();
            rms.SetToDefault(_rmsDefaultName);
            RmsConfigurations.Add(rms);
        }
    }
}
